/*
 * Shows the salary types as a pick list and hands the chosen one back to a caller that is awaiting
 * it. A caller awaits the static Lookup, which stores a fresh TaskCompletionSource and navigates
 * here with the current code. Initialize then subscribes to the salary type stream, rebuilds
 * ItemSource in name order on every emission and marks the preselected entry. A tap goes through
 * OnIsSelectedCommand, which settles the shared task with code, name and hours flag and navigates
 * back. Leaving the page any other way settles the task in OnNavigatedFrom instead.
 */
using DynamicData.Binding;
using FenraLin.Database;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Helpers;
using FenraLin.ViewModels.Base;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public partial class LookupSalaryTypePageViewModel : PageViewModelBase
    {
        private readonly SalaryTypeStream _salaryTypeDisplayStream;
        /// <summary>
        /// Starts signalled so the first tap gets through. WaitOne(0) in OnIsSelectedCommand resets
        /// it and OnReturn sets it again, so taps that arrive while a return is under way are
        /// ignored.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);
        private IDisposable _disposable;
        private SalaryTypeViewModel _selectedType;
        /// <summary>
        /// Static, so the pending result is shared by every instance. Lookup replaces it, and
        /// whichever of OnReturn or OnNavigatedFrom runs first settles it; TrySetResult turns the
        /// later call into a no-op.
        /// </summary>
        private static TaskCompletionSource<(int SalaryTypeCode, string DisplayText, bool HoursRegistration)> _tcs;
        private static Helpers.NavigationHelper _navigationHelper;


        public DynamicData.Binding.ObservableCollectionExtended<SalaryTypeViewModel> ItemSource { get; set; } = new DynamicData.Binding.ObservableCollectionExtended<SalaryTypeViewModel>();

        public LookupSalaryTypePageViewModel(SalaryTypeStream salaryTypeStream, IConnectivity connectivity)
            : base (connectivity)
        {
            _salaryTypeDisplayStream = salaryTypeStream;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _disposable?.Dispose();
            base.Dispose(disposing);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            // Lookup always passes the code under this key as an int, which the cast relies on.
            InitTypes((int)parameters["SalaryTypeCode"]);
        }

        private void InitTypes(int preSelectedCode)
        {
            // Each emission replaces the whole list, so the preselection below is applied again
            // every time the stream publishes.
            _disposable = _salaryTypeDisplayStream.DisplayTypes
                .Subscribe(modelList =>
                {
                    var viewModelListOfTypes = modelList
                        .OrderBy(x => x.Name)
                        .Select(x => new SalaryTypeViewModel
                        {
                            LastUpdated = x.LastUpdated.TimeOfDay.ToString(),
                            Code = x.Code,
                            Name = x.Name,
                            ResourceType = x.ResourceType,
                            Type = x
                        });
                    // Suspending notifications makes Load raise a single reset instead of one
                    // change per item.
                    using (ItemSource.SuspendNotifications())
                    {
                        ItemSource.Load(viewModelListOfTypes);
                    }

                    IsEmpty = !modelList.Any();
                    IsBusy = false;
                    if (!IsEmpty)
                        ItemSource.Last().LastOnList = true;

                    // Example: with preSelectedCode 0 and no type of code 0, nothing is marked and
                    // SelectedType keeps its previous value.
                    var preSelectedType = ItemSource.FirstOrDefault(i => i.Code == preSelectedCode);
                    if (preSelectedType != null)
                    {
                        preSelectedType.SetSelected(true);
                        SelectedType = preSelectedType;
                    }
                });
        }

        public SalaryTypeViewModel SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Covers leaving without a tap. The caller then gets the current selection, which is
            // the preselected type, or (0, null, false) when nothing matched.
            if (!_tcs.Task.IsCompleted)
                _tcs?.TrySetResult(DeconstructSelectedType);
        }

        protected override bool OnIsSelectedCommand(ViewModelBase viewModelBase)
        {
            // Non-blocking check: if an earlier tap still holds the gate, this tap is dropped but
            // still reported as handled.
            if (!_signal.WaitOne(0))
                return true;

            SelectedType?.SetSelected(false);
            SelectedType = (SalaryTypeViewModel)viewModelBase;
            SelectedType?.SetSelected(true);
            OnReturn();

            return true;
        }

        public static async Task<(int SalaryTypeCode, string DisplayText, bool HoursRegistration)> Lookup(NavigationHelper navigationHelper, int salaryTypeCode)
        {
            _navigationHelper = navigationHelper;
            // Releases any caller still awaiting an earlier lookup with the default tuple before
            // the shared source is replaced.
            _tcs?.TrySetResult(default);
            _tcs = new TaskCompletionSource<(int SalaryTypeCode, string DisplayText, bool HoursRegistration)>();

            var parms = new NavigationParameters
            {
                { "SalaryTypeCode", salaryTypeCode }
            };
            // This await ends once the page is shown; the chosen type arrives later through _tcs.
            await _navigationHelper.SafeNavigateAsync("LookupSalaryTypePage", parms);
            return await _tcs.Task;
        }

        /// <summary>
        /// The lookup's answer: the type's code and name, and whether it is registered in hours.
        /// </summary>
        private (int, string, bool) DeconstructSelectedType => (SelectedType?.Code ?? 0, SelectedType?.Name, SelectedType?.ResourceType == ResourceType.Hours);

        /// <summary>
        /// The result is set before navigating back, so the awaiting caller is released first. The
        /// finally reopens the gate even if navigation throws, so later taps are not locked out.
        /// </summary>
        private async void OnReturn()
        {
            //return DisplayText to away
            try
            {
                _tcs?.TrySetResult(DeconstructSelectedType);
                await _navigationHelper.GoBackAsync();
                _navigationHelper = null;
            }
            finally
            {
                _signal.Set();
            }
        }

        /// <summary>
        /// Row model for one salary type. Type keeps the source model, and LastUpdated holds only
        /// the time-of-day part of its update.
        /// </summary>
        public class SalaryTypeViewModel : Base.ViewModelBase
        {
            public int Code { get; set; }
            public string Name { get; set; }
            public ResourceType ResourceType { get; set; }
            public bool LastOnList { get; set; }
            public string LastUpdated { get; set; }
            public SalaryType Type { get; set; }
        }

    }
}
