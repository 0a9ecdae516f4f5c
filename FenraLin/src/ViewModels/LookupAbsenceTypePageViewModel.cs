/*
 * Runs an absence-type picker as an awaitable call. The static Lookup stores a navigation helper,
 * opens the page with a group and a current code, and awaits a shared completion source.
 * Initialize subscribes to the absence-type stream, and each emission reloads the list filtered to
 * that group and sorted by name, marks the last row and reselects the passed code. A tap completes
 * the source with the picked type and navigates back; leaving the page without a tap completes it
 * with whatever is selected then. The completion source and the helper are static, so one pending
 * lookup is shared across instances.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData.Binding;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Streams;
using FenraLin.Helpers;
using FenraLin.ViewModels.Base;
using Prism.Common;
using Prism.Navigation;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public partial class LookupAbsenceTypePageViewModel : PageViewModelBase
    {
        private readonly AbsenceTypeStream _absenceTypeStream;
        private IDisposable _disposable;
        /// <summary>
        /// Starts signalled so the first tap is accepted. A tap takes the signal and
        /// SelectAndGoBack returns it, so taps made while the page is still going back are
        /// swallowed.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);

        public ObservableCollectionExtended<AbsenceTypeViewModel> ItemSource { get; set; } = new ObservableCollectionExtended<AbsenceTypeViewModel>();

        public LookupAbsenceTypePageViewModel(AbsenceTypeStream absenceTypeStream, IConnectivity connectivity) : base(connectivity)
        {
            _absenceTypeStream = absenceTypeStream;
        }

        protected override void Dispose(bool disposing)
        {
            // Ends the stream subscription so later emissions stop reloading this page's list.
            if (disposing) _disposable?.Dispose();
            base.Dispose(disposing);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            // Both keys are set by Lookup, and the casts rely on the value types it puts there.
            InitTypes((AbsenceGroup)parameters[nameof(AbsenceGroup)], (int)parameters["AbsenceCode"]);
        }

        private void InitTypes(AbsenceGroup absenceGroup, int preSelectedCode)
        {
            // Every emission rebuilds the whole list, so the rows follow the stream's latest
            // contents for the group.
            _disposable = _absenceTypeStream.AbsenceTypes.Subscribe(modelList =>
            {
                var viewModels = modelList.Where(x => x.Group == absenceGroup).OrderBy(x => x.Name).Select(x => new AbsenceTypeViewModel
                {
                    LastUpdated = x.LastUpdated.TimeOfDay.ToString(),
                    Code = x.AbsenceCode,
                    Name = x.Name,
                    TimeUnit = x.ResourceType
                });

                // Suspending notifications makes Load's refill of the collection raise one reset
                // rather than one event per row.
                using (ItemSource.SuspendNotifications())
                {
                    ItemSource.Load(viewModels);
                }

                IsEmpty = !ItemSource.Any();
                IsBusy = false;

                // Only the final row is flagged: for rows A, B, C, only C gets LastOnList.
                if (!IsEmpty) ItemSource.Last().LastOnList = true;

                // The code passed to Lookup is reselected on every reload. A code that is not in
                // the group leaves SelectedType unchanged.
                var item = ItemSource.FirstOrDefault(i => i.Code == preSelectedCode);
                if (item != null)
                {
                    item.SetSelected(true);
                    SelectedType = item;
                }
            });
        }


        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Covers leaving without a tap, such as the back button. The caller then gets the
            // preselected type, or (0, null, false) if nothing is selected.
            if (!_tcs.Task.IsCompleted) _tcs?.TrySetResult(DeconstructSelectedType);
        }

        protected override bool OnIsSelectedCommand(ViewModelBase viewModelBase)
        {
            // WaitOne(0) does not block. It fails at once while an earlier tap still holds the
            // signal, and this tap is then reported as handled without changing the selection.
            if (!_signal.WaitOne(0))
            {
                return true;
            }
            else
            {
                // The old row is deselected first so that only one row shows as selected.
                SelectedType?.SetSelected(false);
                SelectedType = (AbsenceTypeViewModel)viewModelBase;
                SelectedType?.SetSelected(true);
                SelectAndGoBack();
                return true;
            }
        }

        public AbsenceTypeViewModel? SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        private AbsenceTypeViewModel? _selectedType;
        private static TaskCompletionSource<(int, string, bool)> _tcs;

        public static async Task<(int AbsenceCode, string AbsenceTypeName, bool HoursRegistration)> Lookup(NavigationHelper navigationHelper, AbsenceGroup absenceGroup, int absenceCode)
        {
            _navigationHelper = navigationHelper;
            // Releases any caller still awaiting an earlier lookup with the default tuple before
            // the shared source is replaced.
            _tcs?.TrySetResult(default);
            _tcs = new TaskCompletionSource<(int AbsenceCode, string AbsenceTypeName, bool HoursRegistration)>();

            var parms = new NavigationParameters
            {
                { nameof(AbsenceGroup), absenceGroup },
                { "AbsenceCode", absenceCode },
            };
            await _navigationHelper.SafeNavigateAsync("LookupAbsenceTypePage", parms);
            // Completes when a row is tapped or the page is left, not when the navigation itself
            // finishes.
            return await _tcs.Task;
        }

        private static NavigationHelper _navigationHelper;

        /// <summary>
        /// The lookup's answer: the type's code and name, and whether it is registered in hours.
        /// </summary>
        private (int, string, bool) DeconstructSelectedType => (SelectedType?.Code ?? 0, SelectedType?.Name, SelectedType?.TimeUnit == ResourceType.Hours);

        private async void SelectAndGoBack()
        {
            try
            {
                // The result is set before going back, so OnNavigatedFrom finds the task already
                // completed and does not overwrite it.
                _tcs?.TrySetResult(DeconstructSelectedType);
                await _navigationHelper.GoBackAsync();
                _navigationHelper = null;
            }
            finally
            {
                // The signal is returned in finally so that a failed navigation does not leave the
                // page ignoring taps.
                _signal.Set();
            }
        }

        public class AbsenceTypeViewModel : ViewModelBase
        {
            public int Code { get; set; }
            public string Name { get; set; }
            public ResourceType TimeUnit { get; set; }
            public bool LastOnList { get; set; }
            public string LastUpdated { get; set; }
        }
    }
}
