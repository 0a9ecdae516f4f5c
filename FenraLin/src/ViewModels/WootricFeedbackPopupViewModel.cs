/*
 * Backs a feedback popup that collects a numeric rating and an optional comment. Submit sends both
 * through WootricHandler and Close sends a decline; each awaits the send before closing the
 * topmost popup with animation through the popup library.
 */
using FenraLin.Helpers;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using Prism.Commands;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class WootricFeedbackPopupViewModel : PageViewModelBase
    {
        private readonly WootricHandler _wootricHandler;

        public ICommand CloseCommand { get; private set; }
        public ICommand SubmitCommand { get; private set; }

        private string _feedbackComment;
        public string FeedbackComment
        {
            get => _feedbackComment;
            set 
            {
                SetProperty(ref _feedbackComment, value);
            }
        }

        private int? _rating = null;
        public int? Rating
        {
            get => _rating;
            set
            {
                SetProperty(ref _rating, value);
            }
        }


        public WootricFeedbackPopupViewModel(IConnectivity connectivity, WootricHandler wootricHandler) :
            base(connectivity)
        {
            _wootricHandler = wootricHandler;
            SubmitCommand = new DelegateCommand(OnSubmit);
            CloseCommand = new DelegateCommand(OnClose);
        }

        /// <summary>
        /// Called once the popup has slid in; the popup needs nothing then.
        /// </summary>
        public void OnAppearing()
        {
        }

        /// <summary>
        /// Called once the popup has slid out; the popup needs nothing then.
        /// </summary>
        public void OnDisappearing()
        {
        }

        private async void OnSubmit()
        {
            // Submitting does nothing until a rating is chosen.
            if (!Rating.HasValue)
                return;
            // The comment is passed as it stands and is null if the user never typed one.
            await _wootricHandler.SendRating(Rating.Value, FeedbackComment);
            // Popping waits for the send to complete, so the popup stays visible while the rating
            // is sent.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void OnClose()
        {
            // Closing counts as declining, and the decline is sent before the popup is removed.
            await _wootricHandler.SendDecline();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
