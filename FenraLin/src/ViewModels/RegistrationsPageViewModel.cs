/*
 * Drives a calendar page of registrations: it keeps the full list of display entries, turns them
 * into Syncfusion calendar inline events handed out through OnEventSourceUpdated, and fills
 * ItemSource with the entries that cover SelectedDate. Initialize reads the session features and
 * calls InitStreams, where the All stream replaces the whole list and the Change stream applies
 * single creates, updates and deletes. Each list change rebuilds the full event collection and
 * re-filters the day list. OpenRegistrations starts the create flows, and selecting an item opens
 * a salary or absence detail page.
 */
using DynamicData;
using DynamicData.Binding;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Helpers;
using FenraLin.ViewModels.Base;
using Prism.AppModel;
using Prism.Navigation;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class RegistrationsPageViewModel : PageViewModelBase
    {
        public RegistrationsPageViewModel(
            RegistrationsStream registrationsStream, 
            AbsenceTypeStream absenceTypeStream,
            NavigationHelper navigationHelper,
            Services.Session session,
            IConnectivity connectivity) : base(connectivity)
        {
            _registrationsStream = registrationsStream;
            _absenceTypeStream = absenceTypeStream;
            _navigationHelper = navigationHelper;
            _session = session;

            OpenRegistrations = new Command<string>(OnOpenRegistrations);

            // Collects the stream subscriptions made in InitStreams so Dispose can release them
            // together.
            SubscriptionDisposable = new CompositeDisposable();

        }

        /// <summary>
        /// Gated by _signal so taps arriving while a navigation is still awaited are dropped:
        /// WaitOne(0) succeeds only when the event is set and resets it at once, and Set at the end
        /// opens the gate again.
        /// </summary>
        private async void OnOpenRegistrations(string navigationParameter)
        {
            if (!_signal.WaitOne(0))
                return;

            // The three absence parameters open the absence editor for SelectedDate in that group;
            // Salary first shows the salary type picker, whose callback opens salary registration
            // for the chosen type and SelectedDate; any other string is used directly as a
            // navigation target.
            switch (navigationParameter)
            {
                case "Sickness":
                    await EditAbsencePageViewModel.Create(_navigationHelper, SelectedDate, AbsenceGroup.Sickness);
                    break;

                case "Vacation":
                    await EditAbsencePageViewModel.Create(_navigationHelper, SelectedDate, AbsenceGroup.Vacation);
                    break;
                case "Salary":
                    await TypeSelectionPageViewModel<SalaryType, Database.Queries.SalaryTypeQuery>.Create(_navigationHelper, async (TypeSelection selection) =>
                    {
                        await _navigationHelper.GoToSalaryRegistration(selection, SelectedDate);
                    });
                    break;
                case "CompanyAbsence":
                    await EditAbsencePageViewModel.Create(_navigationHelper, SelectedDate, AbsenceGroup.CompanyAbsence);
                    break;
                default:
                    await _navigationHelper.SafeNavigateAsync(navigationParameter);
                    break;
            }

            _signal.Set();
        }

        #region Fields

        private bool _showAbsence;
        private bool _showSalary;

        private bool _showCompanyAbsenceButton;

        private readonly RegistrationsStream _registrationsStream;
        private readonly AbsenceTypeStream _absenceTypeStream;
        private readonly NavigationHelper _navigationHelper;
        private readonly Services.Session _session;

        /// <summary>
        /// Starts signaled so the first OpenRegistrations call passes; as an auto-reset event it
        /// lets one caller through per Set.
        /// </summary>
        private readonly System.Threading.AutoResetEvent _signal = new System.Threading.AutoResetEvent(true);

        #endregion

        #region Public Properties

        public delegate void NotifyOnEventSourceUpdated(CalendarEventCollection collection);
        public event NotifyOnEventSourceUpdated OnEventSourceUpdated;

        public bool ShowAbsence
        {
            get => _showAbsence;
            set => SetProperty(ref _showAbsence, value);
        }
        public bool ShowSalary
        {
            get => _showSalary;
            set => SetProperty(ref _showSalary, value);
        }

        /// <summary>
        /// All registrations loaded from the stream.
        /// </summary>
        public List<DisplayEntry> AllRegistrations { get; set; } = new List<DisplayEntry>();
        /// <summary>
        /// Registrations in relation to selected date.
        /// </summary>
        public ObservableCollectionExtended<DisplayEntry> ItemSource { get; set; } = new ObservableCollectionExtended<DisplayEntry>();

        public Command<string> OpenRegistrations
        {
            get;
            private set;
        }
        public bool ShowCompanyAbsenceButton
        {
            get => _showCompanyAbsenceButton;
            set => SetProperty(ref _showCompanyAbsenceButton, value);
        }

        CompositeDisposable SubscriptionDisposable { get; set; }

        #endregion

        #region DateHandling

        DateTime _selectedDate = DateTime.Now;
        DateTime _currentMonth = DateTime.Now.Date;

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                SetProperty(ref _selectedDate, value);
            }
        }
        public DateTime CurrentMonth
        {
            get => _currentMonth;
            set => SetProperty(ref _currentMonth, value);
        }
        /// <summary>
        /// Has no setter of its own; Initialize ties it to CurrentMonth through
        /// PropertyIsDependentOn.
        /// </summary>
        public string CurrentMonthAsText
        {
            // Month as string.
            get => CurrentMonth.ToString("MMMM yyyy").FirstCharToUpper();
        }

        #endregion

        #region Local Implementation

        /// <summary>
        /// Releases the stream subscriptions before the base class removes its connectivity
        /// handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                SubscriptionDisposable?.Dispose();
            base.Dispose(disposing);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            // Each section shows only when the session's feature list contains its feature; an
            // empty list hides both.
            ShowAbsence = _session.Features.Any(x => x == Models.Feature.Absence);
            ShowSalary = _session.Features.Any(x => x == Models.Feature.Salary);

            ActionIsDependentOn(nameof(SelectedDate), UpdateSelectedDayRegistrations);
            PropertyIsDependentOn(nameof(CurrentMonth), nameof(CurrentMonthAsText));

            InitStreams();
        }

        private void InitStreams()
        {
            // New data stream
            _registrationsStream.All.Subscribe(modelList =>
            {
                System.Console.WriteLine($"*** Reset and load {modelList.Count} models in registration pageviewmodel");
                // Clears and refills the same list instance instead of replacing it, so anything
                // holding AllRegistrations sees the new contents.
                AllRegistrations.Clear();
                AllRegistrations.AddRange(modelList);

                RebuildEventSource();

            }).DisposeWith(SubscriptionDisposable);

            // Null entries are ignored. Update is handled as remove by Id followed by add, so the
            // updated entry ends up last in the list and the event source is rebuilt twice.
            _registrationsStream.Change.Subscribe(displayEntry => {
                if (displayEntry == null)
                    return;

                IsBusy = true;
                switch (displayEntry.ChangeAction)
                {
                    case DisplayAction.Create:
                        System.Console.WriteLine("*** Creating display entry on calendar");

                        AddRegistration(displayEntry);
                        break;

                    case DisplayAction.Update:
                        System.Console.WriteLine("*** Updating display entry on calendar");

                        RemoveRegistration(displayEntry);
                        AddRegistration(displayEntry);
                        break;

                    case DisplayAction.Delete:
                        System.Console.WriteLine("*** Deleting display entry on calendar");
                        RemoveRegistration(displayEntry);
                        break;
                }

                // RebuildEventSource has already done these steps for the three known actions;
                // repeating them here keeps the day list and flags current even when no case
                // matched.
                UpdateSelectedDayRegistrations();

                IsEmpty = !AllRegistrations.Any();
                IsBusy = false;

            }).DisposeWith(SubscriptionDisposable);

            _absenceTypeStream.AbsenceTypes.Subscribe(absenceType =>
            {
                // The company absence button appears only when at least one absence type is in the
                // CompanyAbsence group, compared as its int value.
                ShowCompanyAbsenceButton = absenceType.Any(x => x._Group == (int)AbsenceGroup.CompanyAbsence);

            });
        }

        /// <summary>
        /// Always builds a new collection from the whole list rather than editing single events,
        /// then re-filters the day list, hands the collection to listeners and updates IsEmpty and
        /// IsBusy.
        /// </summary>
        private void RebuildEventSource()
        {
            CalendarEventCollection collection = new CalendarEventCollection();

            // Create new event source
            var eventSource = CreateEventSourceFromRegistrations(AllRegistrations);

            // Load new event source
            collection.AddRange(eventSource);

            UpdateSelectedDayRegistrations();

            OnEventSourceUpdated?.Invoke(collection);

            IsEmpty = !AllRegistrations.Any();
            IsBusy = false;
        }

        private IEnumerable<CalendarInlineEvent> CreateEventSourceFromRegistrations(IEnumerable<DisplayEntry> streamEntries)
        {
            return streamEntries.Select(e => CreateCalendarInlineEvent(e));
        }

        private CalendarInlineEvent CreateCalendarInlineEvent(DisplayEntry e)
        {
            // The entry Id becomes the event subject. An end year of 9999 marks an open-ended
            // entry, which is drawn as ending where it starts: such an entry gets EndTime equal to
            // its StartTime.
            return new CalendarInlineEvent()
            {
                Subject = e.Id,
                IsAllDay = e.ResourceType == ResourceType.AllDay,
                StartTime = e.FromDate.DateTime,
                EndTime = e.ToDate.DateTime.Year == 9999 ? e.FromDate.DateTime : e.ToDate.DateTime, // For example vacation going on forever
                Color = GetColor(e.Type),
            };
        }

        /// <summary>
        /// Builds the resource key from the lower-cased type name, e.g. DisplayType.Salary gives
        /// "salaryColor"; that key must exist in the application resources and hold a Color.
        /// </summary>
        private Color GetColor(DisplayType type) => (Color) Xamarin.Forms.Application.Current.Resources[type.ToString().ToLower() + "Color"];

        private void AddRegistration(DisplayEntry displayEntry)
        {
            AllRegistrations.Add(displayEntry);
            RebuildEventSource();
        }

        private void RemoveRegistration(DisplayEntry displayEntry)
        {
            // Matches by Id, not by reference, so an updated entry replaces the stored one with
            // the same Id; only the first match is removed, and if none matches only the rebuild
            // runs.
            var toRemove = AllRegistrations.Find(e => e.Id == displayEntry.Id);
            if (toRemove != null)
                AllRegistrations.Remove(toRemove);
            RebuildEventSource();
        }

        /// <summary>
        /// Updates the source for bottom list.
        /// </summary>
        private void UpdateSelectedDayRegistrations()
        {
            if (ItemSource == null)
                return;

            if (AllRegistrations == null)
                return;

            // Notifications are suspended during Load so the bound list refreshes once instead of
            // once per item.
            using (ItemSource.SuspendNotifications())
            {
                // Compares by day only, with both ends inclusive: an entry from day 3 to day 5
                // shows when day 3, 4 or 5 is selected, but not day 6.
                ItemSource.Load(AllRegistrations.Where(r => r.FromDate.Date <= SelectedDate.Date && r.ToDate.Date >= SelectedDate.Date));
            }
        }

        async protected override void OnItemSelected()
        {
            System.Console.WriteLine($"{((DisplayEntry)ItemSelected)?.Type.ToString()} has been selected"); 
                
            // Only DisplayEntry items open a page; Salary entries open the salary detail and every
            // other type opens the absence detail.
            if (ItemSelected is DisplayEntry selectedEntry)
            {
                switch (selectedEntry.Type)
                {
                    case DisplayType.Salary:
                        await DetailSalaryPageViewModel.ShowDetail(_navigationHelper, selectedEntry);
                        break;
                    default:
                        await DetailAbsencePageViewModel.ShowDetail(_navigationHelper, selectedEntry);
                        break;
                }
            }
        }

        #endregion
    }
}
