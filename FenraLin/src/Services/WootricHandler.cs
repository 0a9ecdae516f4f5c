/*
 * Shows a feedback survey popup when the Realm provider reports a request containing ".Update" and
 * the device has internet. The handler looks up the survey end user by SsoId, creates it with a
 * leader flag if absent, and asks the service whether that user is eligible. SendRating and
 * SendDecline look the user up again and post the answer. Every service call is wrapped so
 * failures are dropped silently.
 */
using Prism.Commands;
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenraLin.Database;
using FenraLin.Integrations.Wootric;
using FenraLin.Integrations.Wootric.Entities;
using Xamarin.Essentials;
using FenraLin.UserControls.Dialog;
using Rg.Plugins.Popup.Services;

namespace FenraLin.Services
{
    public class WootricHandler : IDisposable
    {
        private readonly IWootricService _service;
        private readonly Session _session;
        private readonly RealmProvider _realmProvider;

        public DelegateCommand DisplayFeedbackPopup;

        public WootricHandler(IWootricService service, Session session, RealmProvider realmProvider)
        {
            _service = service;
            _session = session;
            _realmProvider = realmProvider;
            // Pushes a new popup instance on each execution.
            DisplayFeedbackPopup = new DelegateCommand(async () => await PopupNavigation.Instance.PushAsync(new WootricFeedbackPopup()));

            // Observes on the synchronization context current at construction, so OnRequest runs
            // there.
            _realmProvider.RequestListener.ObserveOn(SynchronizationContext.Current).Subscribe(OnRequest);
        }

        public async void OnRequest(string request)
        {
            // Returns early with no network call for requests without ".Update" or without
            // internet access.
            if (!request.Contains(".Update")) return;
            if (!(Connectivity.NetworkAccess == NetworkAccess.Internet))
            {
                return;
            }

            try
            {
                var user = await CreateUserIfNecessary();
                if (await _service.UserIsEligibleForSurvey(user))
                {
                    DisplayFeedbackPopup.Execute();
                }
            }
            catch (Exception)
            {
                // The survey is optional; a failed service call must not bring down the app.
            }
        }

        private async Task<EndUser> CreateUserIfNecessary()
        {
            var user = await _service.GetEndUser(_session.SsoId.ToString());
            if (user == null)
            {
                // Both EmployeeWithLeaderPrivillige and Leader count as leaders when creating the
                // survey user.
                bool IsLeader = _session.LoginType == Models.LoginType.EmployeeWithLeaderPrivillige || _session.LoginType == Models.LoginType.Leader;
                user = await _service.CreateUser(_session.SsoId, _session.Email, IsLeader);
            }

            return user;
        }

        public async Task SendRating(int rating, string message)
        {
            try
            {
                var user = await _service.GetEndUser(_session.SsoId.ToString());
                // If no end user exists, user.id throws here and the catch below drops it, so
                // nothing is sent.
                await _service.CreateResponse(user.id, rating, message);
            }
            catch (Exception)
            {
                // The popup's async void commands call this; a failed call only loses the answer.
            }
        }

        public async Task SendDecline()
        {
            try
            {
                var user = await _service.GetEndUser(_session.SsoId.ToString());
                await _service.CreateDecline(user.id);
            }
            catch (Exception)
            {
                // As with SendRating, a failed call must not bring down the app.
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            // Disposes the injected provider, which this class shares with whoever supplied it.
            _realmProvider?.Dispose();
        }
        #endregion
    }
}
