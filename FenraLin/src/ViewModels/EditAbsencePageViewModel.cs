/*
 * Drives a page that creates or edits one absence registration of sick leave, vacation or company
 * absence. Initialize reads the navigation parameters (a DisplayEntry when editing, a date and an
 * AbsenceGroup when creating), fills the bindable properties, runs every validation rule and then
 * ties SetHasAnyProjects to changes of type code and dates. Most setters rerun the rules
 * registered in LoadAllRules, and some of those rules exist only for their side effects: they set
 * UseTimePickers, clear project fields or reset dates after a type change. Several values are
 * static, so they are shared by all instances and outlive a page visit. OnSave derives the amount,
 * hands an entry to one of three entry actions by group and navigates back.
 */
using FenraLin.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Streams;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class EditAbsencePageViewModel : PageViewModelValidationBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly VacationEntryAction _vacationEntryAction;
        private readonly SickLeaveEntryAction _sickLeaveEntryAction;
        private readonly CompanyAbsenceEntryAction _companyAbsenceEntryAction;
        private readonly ITranslationProvider _translationProvider;
        private readonly ILanguageService _languageService;
        private readonly ProjectStream _projectStream;
        /// <summary>
        /// Type code last seen by ValidateAbsenceTypeSelection. Because it is static, a new page
        /// starts with whatever the previous page left here. Only GoBack sets it back to -1.
        /// </summary>
        private static int LastSelectedTypeCode { get; set; }

        /// <summary>
        /// Starts signaled. OnSave takes it with a zero timeout, so a second save tap while one is
        /// running returns at once. Set at the end of OnSave releases it.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);
        /// <summary>
        /// Set by Initialize so that the first type change after loading keeps the loaded values
        /// instead of resetting them. ValidateAbsenceTypeSelection or GoBack clears it.
        /// </summary>
        private static bool PageInitialized { get; set; }
        /// <summary>
        /// AmountOfDays, Amount, StartDate and StopDate are static working values written by
        /// IsAmountDateAndTimeValid. SetUseTimePickers reads StartDate and StopDate as that rule
        /// last stored them.
        /// </summary>
        private static int AmountOfDays { get; set; }
        private static string Amount { get; set; }
        private static DateTime StartDate { get; set; }
        private static DateTime StopDate { get; set; }

        public ICommand SaveCommand { get; private set; }
        public ICommand LookupTypeCommand { get; private set; }
        public ICommand LookupProjectCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #region Properties
        private string _id;
        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _groupId;
        public string GroupId
        {
            get => _groupId;
            set => SetProperty(ref _groupId, value);
        }

        /// <summary>
        /// Raw amount text as typed. AmountAsFloat turns it into a number for validation and for
        /// saving.
        /// </summary>
        private string _selectedAmount = String.Empty;
        public string SelectedAmount
        {
            get => _selectedAmount;
            set
            {
                SetProperty(ref _selectedAmount, value);
                ExecuteAllRulesOnProperty(nameof(SelectedAmount));
            }
        }

        /// <summary>
        /// -1 means no type chosen. ValidateAbsenceTypeSelection treats any value of zero or below
        /// as not selected.
        /// </summary>
        private int _selectedTypeCode = -1;
        public int SelectedTypeCode
        {
            get => _selectedTypeCode;
            set
            {
                SetProperty(ref _selectedTypeCode, value);
                ExecuteAllRulesOnProperty(nameof(SelectedTypeCode));
            }
        }

        private string _selectedTypeName;
        public string SelectedTypeName
        {
            get => _selectedTypeName;
            set => SetProperty(ref _selectedTypeName, value);
        }

        private bool _hasSelectedType;
        public bool HasSelectedType
        {
            get => _hasSelectedType;
            set => SetProperty(ref _hasSelectedType, value);
        }
        
        private bool _hasAnyProject;
        public bool HasAnyProjects
        {
            get => _hasAnyProject;
            set => SetProperty(ref _hasAnyProject, value);
        }

        /// <summary>
        /// -1 means no project. IsProjectSelected counts only positive ids as selected and clears
        /// the name and code only for exactly -1.
        /// </summary>
        private int _selectedProjectId = -1;
        public int SelectedProjectId
        {
            get => _selectedProjectId;
            set
            {
                SetProperty(ref _selectedProjectId, value);
                ExecuteAllRulesOnProperty(nameof(SelectedProjectId));
            }
        }

        private string _selectedProjectName;
        public string SelectedProjectName
        {
            get => _selectedProjectName;
            set => SetProperty(ref _selectedProjectName, value);
        }
        
        private string _selectedProjectCode;
        public string SelectedProjectCode
        {
            get => _selectedProjectCode;
            set => SetProperty(ref _selectedProjectCode, value);
        }

        private bool _hasSelectedProject;
        public bool HasSelectedProject
        {
            get => _hasSelectedProject;
            set => SetProperty(ref _hasSelectedProject, value);
        }

        /// <summary>
        /// True for a type registered by hours. It selects ResourceType.Hourly on save, skips the
        /// days check on the amount and is one condition for UseTimePickers.
        /// </summary>
        private bool _isHoursRegistration = false;
        public bool IsHoursRegistration
        {
            get => _isHoursRegistration;
            set
            {
                SetProperty(ref _isHoursRegistration, value);
                ExecuteAllRulesOnProperty(nameof(IsHoursRegistration));
            }
        }

        /// <summary>
        /// True only when start and stop share a date and the registration is by hours. OnSave
        /// zeroes the from and to times when it is false.
        /// </summary>
        private bool _useTimePickers;
        public bool UseTimePickers
        {
            get => _useTimePickers;
            set => SetProperty(ref _useTimePickers, value);
        }

        private bool _canEdit = true;
        private bool _isEditingEntry;

        public bool IsEditingEntry
        {
            get => _isEditingEntry;
            set => SetProperty(ref _isEditingEntry, value);
        }

        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        /// <summary>
        /// Until Initialize sets them, start is the earliest and stop the latest possible date, so
        /// the start-after-stop check passes.
        /// </summary>
        private DateTime _selectedStartDate = DateTime.MinValue;
        public DateTime SelectedStartDate
        {
            get => _selectedStartDate;
            set
            {
                SetProperty(ref _selectedStartDate, value);
                ExecuteAllRulesOnProperty(nameof(SelectedStartDate));
            }
        }

        private DateTime _selectedStopDate = DateTime.MaxValue;
        public DateTime SelectedStopDate
        {
            get => _selectedStopDate;
            set
            {
                SetProperty(ref _selectedStopDate, value);
                ExecuteAllRulesOnProperty(nameof(SelectedStopDate));
            }
        }
        private TimeSpan _selectedFrom;
        public TimeSpan SelectedFrom
        {
            get => _selectedFrom;
            set
            {
                SetProperty(ref _selectedFrom, value);
                ExecuteAllRulesOnProperty(nameof(SelectedFrom));
            }
        }

        private TimeSpan _selectedTo;
        public TimeSpan SelectedTo
        {
            get => _selectedTo;
            set
            {
                SetProperty(ref _selectedTo, value);
                ExecuteAllRulesOnProperty(nameof(SelectedTo));
            }
        }

        private string _remark = string.Empty;
        public string Remark
        {
            get => _remark;
            set => SetProperty(ref _remark, value);
        }

        private string _title = string.Empty;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        
        private AbsenceGroup _absenceGroup;
        #endregion

        /// <summary>
        /// Added to the selected day for a new entry. A day at midnight becomes start 02:00 and
        /// stop 08:00. Validation and saving keep only the date part.
        /// </summary>
        private static TimeSpan DefaultStartTime()
        {
            return new TimeSpan(2, 0, 0);
        }

        private static TimeSpan DefaultStopTime()
        {
            return new TimeSpan(8, 0, 0);
        }

        /// <summary>
        /// Zero time of day. It puts the dates back on the selected day and clears from and to when
        /// the type changes.
        /// </summary>
        private static TimeSpan DefaultResetTime()
        {
            return new TimeSpan(0, 0, 0);
        }

        /// <summary>
        /// FromDate and ToDate both drop the time of day, so saved entries carry dates only.
        /// </summary>
        private static DateTime FromDate(DateTime dateTime)
        {
            return dateTime.Date;
        }

        private static DateTime ToDate(DateTime dateTime)
        {
            return dateTime.Date;
        }

        public EditAbsencePageViewModel(NavigationHelper navigationHelper, VacationEntryAction vacationEntryAction, SickLeaveEntryAction sickLeaveEntryAction,
            CompanyAbsenceEntryAction companyAbsenceEntryAction, ITranslationProvider translationProvider, ILanguageService languageService,
            ProjectStream projectStream, IConnectivity connectivity) : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _vacationEntryAction = vacationEntryAction;
            _sickLeaveEntryAction = sickLeaveEntryAction;
            _companyAbsenceEntryAction = companyAbsenceEntryAction;
            _translationProvider = translationProvider;
            _languageService = languageService;
            _projectStream = projectStream;

            // Save is offered only while HasErrors is false, which means every rule in
            // LoadAllRules passed.
            SaveCommand = new DelegateCommand(OnSave, () => !HasErrors);
            LookupTypeCommand = new DelegateCommand(OnLookupType);
            LookupProjectCommand = new DelegateCommand(OnLookupProject);
            CancelCommand = new DelegateCommand(GoBack);
        }

        private IDisposable _disposable;
        /// <summary>
        /// Releases the project subscription made by SetHasAnyProjects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) _disposable?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two rules described as always true return true and exist only to run their side
        /// effects. The amount rule is attached to six properties, so a change to any of them
        /// revalidates it.
        /// </summary>
        protected override void LoadAllRules()
        {
            AddRuleToProperty("Always true, but need to execute code before other validations", SetUseTimePickers, nameof(IsHoursRegistration));
            AddRuleToProperty("Type code not selected", ValidateAbsenceTypeSelection, nameof(SelectedTypeCode));
            AddRuleToProperty("Always true, but need to execute code before other validations", IsProjectSelected, nameof(SelectedProjectId));
            AddRuleToProperty("Amount and/or dates are not valid", IsAmountDateAndTimeValid, nameof(IsHoursRegistration), nameof(SelectedAmount), nameof(SelectedStopDate), nameof(SelectedStartDate), nameof(SelectedFrom), nameof(SelectedTo));
        }

        /// <summary>
        /// Compares the static StartDate and StopDate as last stored by IsAmountDateAndTimeValid,
        /// not the current selected dates.
        /// </summary>
        private bool SetUseTimePickers()
        {
            UseTimePickers = StartDate == StopDate && IsHoursRegistration;
            return true;
        }

        /// <summary>
        /// Updates HasSelectedProject from the id. A value of 0 counts as not selected but keeps
        /// the name and code, because only -1 clears them.
        /// </summary>
        private bool IsProjectSelected()
        {
            HasSelectedProject = SelectedProjectId > 0;
            if (SelectedProjectId == -1)
            {
                SelectedProjectName = string.Empty;
                SelectedProjectCode = string.Empty;
            }
            return true;
        }
        
        /// <summary>
        /// Fails whenever the code is zero or below. When a positive code differs from the
        /// remembered one, it stores the code. Right after Initialize it only consumes
        /// PageInitialized. Otherwise it resets the dates to the selected day, zeroes the times and
        /// clears the amount and project. Choosing the same code again resets nothing.
        /// </summary>
        private bool ValidateAbsenceTypeSelection()
        {
            HasSelectedType = SelectedTypeCode > 0;

            if (HasSelectedType && LastSelectedTypeCode != SelectedTypeCode)
            {
                LastSelectedTypeCode = SelectedTypeCode;
                if (PageInitialized)
                {
                    PageInitialized = false;
                    return true;
                }

                // Each of these setters reruns its own rules from inside this rule.
                SelectedStartDate = SelectedDate.Date + DefaultResetTime();
                SelectedStopDate =  SelectedDate.Date + DefaultResetTime();
                SelectedFrom = DefaultResetTime();
                SelectedTo = DefaultResetTime();
                SelectedAmount = string.Empty;

                SelectedProjectId = -1;
                SelectedProjectCode = string.Empty;
                SelectedProjectName = string.Empty;
            }
            
            return HasSelectedType;
        }

        /// <summary>
        /// Copies the selected dates into the static fields, recomputes UseTimePickers, then checks
        /// in order: date order, time order on a single hourly day, then the amount against the
        /// number of days.
        /// </summary>
        private bool IsAmountDateAndTimeValid()
        {
            StartDate = SelectedStartDate.Date;
            StopDate = SelectedStopDate.Date;
            UseTimePickers = StartDate == StopDate && IsHoursRegistration;

            // A start date after the stop date always fails, whatever the amount.
            if (StartDate > StopDate)
            {
                return false;
            }

            if (UseTimePickers)
            {
                // From must be before to, unless either one is exactly midnight, which is the
                // reset value. 10:00 to 09:00 fails, while 10:00 to 00:00 passes.
                if (SelectedFrom >= SelectedTo && (SelectedFrom.ToString() != "00:00:00" && SelectedTo.ToString() != "00:00:00"))
                {
                    return false;
                }
            }
            
            // A company absence registered by days needs no amount check.
            if (_absenceGroup == AbsenceGroup.CompanyAbsence && !IsHoursRegistration)
                return true;
            
            // An empty amount, or any hourly registration, passes without comparing against days.
            Amount = SelectedAmount;

            // Amounts, such as 1,593 are valid
            if (String.IsNullOrEmpty(Amount) || IsHoursRegistration)
            {
                return true;
            }

            // Counts days inclusively: a start on the 3rd and a stop on the 5th give 3. The
            // earlier start-after-stop check keeps the count at 1 or more here.
            AmountOfDays = (int)(StopDate - StartDate).TotalDays + 1;

            if ((AmountOfDays) > 1)
            {
                UseTimePickers = false;
            }
            
            // The amount may not exceed the day count, so "2,5" over 3 days passes and "4" fails.
            // Text that does not parse becomes 0 and therefore passes.
            if (AmountOfDays > 0 && AmountOfDays >= AmountAsFloat(Amount))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the previous subscription and listens to the project stream again. It keeps
        /// projects that list the current type code and whose start and end dates cover the
        /// selected range. A project with a null start or end never matches, because the lifted
        /// comparison is false.
        /// </summary>
        private void SetHasAnyProjects()
        {
            _disposable?.Dispose();
            _disposable = _projectStream.Projects.Subscribe(modelList =>
            {
                var projects = modelList.Where(x => 
                    x.AbsenceCodes.Any(y => y.Code == SelectedTypeCode.ToString()) 
                    && x.StartDate?.Date <= SelectedStartDate.Date
                    && x.EndDate?.Date >= SelectedStopDate.Date);

                var enumerable = projects.ToList();
                HasAnyProjects = enumerable.Any();

                // A selected project missing from a non-empty list is cleared. When no project
                // matches at all, the current selection stays.
                if (SelectedProjectId > 0 && HasAnyProjects)
                {
                    var found = enumerable.Any(x => x.ProjectId == SelectedProjectId);
                    
                    if (!found)
                    {
                        SelectedProjectId = -1;
                        SelectedProjectCode = string.Empty;
                        SelectedProjectName = string.Empty;
                    }
                }
            });

        }

        /// <summary>
        /// For the "en" language commas become points; for any other language points become commas.
        /// The text is then parsed with the current culture, allowing only a decimal point, and
        /// rounded to two places. In "en", "1,5" gives 1.5. Text with a sign or that fails to parse
        /// returns 0.
        /// </summary>
        private float AmountAsFloat(string selectedAmount)
        {
            try
            {
                if (string.IsNullOrEmpty(selectedAmount))
                    return 0;

                var currentLanguage = _languageService.GetCurrentLanguage();
                string cAmount = currentLanguage == "en" ? selectedAmount.Replace(",", ".") : selectedAmount.Replace(".", ",");
                return (float)Math.Round(float.Parse(cAmount, NumberStyles.AllowDecimalPoint), 2);
            }

            catch (FormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns at once while another save holds the signal. The whole save is wrapped in a
        /// Prisatix action for the "Create absence registration" step.
        /// </summary>
        private async void OnSave()
        {
            if (!_signal.WaitOne(0)) 
                return;
            
            var prisatix = DependencyService.Get<Prisatix.Xamarin.IPrisatix>();
            var action = prisatix.EnterAction("Create absence registration");

            float amountToSave = AmountAsFloat(SelectedAmount);

            // With time pickers shown and no usable amount, the hours between from and to become
            // the amount: 08:00 to 12:30 gives 4.5. A zero or negative span leaves the amount at
            // 0.
            if (UseTimePickers && amountToSave == 0)
            {
                var amount = (float) (SelectedTo - SelectedFrom).TotalHours;
                
                if (amount > 0)
                {
                    amountToSave = amount;
                }
            }

            // Entries that do not use time pickers are saved with zero from and to times.
            if (!UseTimePickers)
            {
                SelectedFrom = TimeSpan.Zero;
                SelectedTo = TimeSpan.Zero;
            }

            // A group other than these three saves nothing, but the page still navigates back.
            switch (_absenceGroup)
            {
                case AbsenceGroup.SickLeave:
                    SaveSickLeaveEntry(amountToSave);
                    break;
                case AbsenceGroup.Vacation:
                    SaveVacationEntry(amountToSave);
                    break;
                case AbsenceGroup.CompanyAbsence:
                    SaveAbsenceEntry(amountToSave);
                    break;
            }

            // The Prisatix action ends and the signal is released only after navigation back
            // completes.
            await _navigationHelper.GoBackAsync(null, true);
            action.LeaveAction();
            _signal.Set();
        }

        /// <summary>
        /// The type cannot be changed while editing. Assigning SelectedTypeCode runs the type rule,
        /// and possibly its reset, before IsHoursRegistration is updated from the lookup.
        /// </summary>
        private async void OnLookupType()
        {
            if (IsEditingEntry)
                return;

            var (selectedId, selectedName, hoursRegistration) = await LookupAbsenceTypePageViewModel.Lookup(_navigationHelper, _absenceGroup, SelectedTypeCode);
            SelectedTypeCode = selectedId;
            SelectedTypeName = selectedName;
            IsHoursRegistration = hoursRegistration;
        }

        /// <summary>
        /// Sets PageInitialized first, so the type code assigned while loading an existing entry
        /// does not trigger the reset in ValidateAbsenceTypeSelection.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            PageInitialized = true;
            IsEditingEntry = parameters.ContainsKey("DisplayEntry");

            if (IsEditingEntry)
            {
                var displayEntry = (DisplayEntry) parameters["DisplayEntry"];

                // Any display type not listed is treated as vacation.
                _absenceGroup = displayEntry.Type switch
                {
                    DisplayType.SickLeave => AbsenceGroup.SickLeave,
                    DisplayType.Vacation => AbsenceGroup.Vacation,
                    DisplayType.CompanyAbsence => AbsenceGroup.CompanyAbsence,
                    _ => AbsenceGroup.Vacation
                };

                var title = _absenceGroup switch
                {
                    AbsenceGroup.SickLeave => _translationProvider.TokenToText("EditAbsences.IllnessTitle", "Rediger Sygdom"),
                    AbsenceGroup.Vacation => _translationProvider.TokenToText("EditAbsences.VacationTitle", "Redigér ferie / fri"),
                    AbsenceGroup.CompanyAbsence => _translationProvider.TokenToText("EditAbsences.CompanyAbsenceTitle", "Redigér firma fravær"),
                    _ => _translationProvider.TokenToText("EditAbsence.NotDefined", "Ikke defineret")
                };

                Title = title;
                Id = displayEntry.Id;
                GroupId = displayEntry.GroupId;
                // SelectedDate takes the entry's start date. A later type change resets the dates
                // to this day.
                SelectedDate = displayEntry.FromDate.DateTime;
                SelectedStartDate = displayEntry.FromDate.DateTime;
                SelectedStopDate = displayEntry.ToDate.DateTime;
                SelectedFrom = displayEntry.FromTime;
                SelectedTo = displayEntry.ToTime;
                SelectedAmount = DisplayHelper.RemoveTrailingZerosFromNumericValue(displayEntry.Amount);
                SelectedTypeCode = displayEntry.TypeCode;
                SelectedTypeName = displayEntry.TypeName;
                Remark = displayEntry.Remark;
                SelectedProjectId = displayEntry.ProjectId;
                SelectedProjectName = displayEntry.ProjectName;
                SelectedProjectCode = displayEntry.ProjectCode;
                // HasSelectedType is taken from the current error state of the type code, and the
                // type code is then assigned again so its rule reruns with IsHoursRegistration
                // already set.
                IsHoursRegistration = displayEntry.ResourceType == ResourceType.Hourly;
                HasSelectedType = !(PropertyHasError(nameof(SelectedTypeCode)));
                SelectedTypeCode = displayEntry.TypeCode;
                // Computes project availability once for the loaded entry. Later changes are
                // handled by the dependencies registered at the end.
                SetHasAnyProjects();
            }
            else
            {
                // A new entry gets no Id or GroupId, so both are null when saved.
                SelectedDate = (DateTime) parameters["SelectedDate"];
                _absenceGroup = (AbsenceGroup) parameters["AbsenceGroup"];
                var title = _absenceGroup switch
                {
                    AbsenceGroup.SickLeave => _translationProvider.TokenToText("Absence.AddSickness", "Tilføj sygdom"),
                    AbsenceGroup.Vacation => _translationProvider.TokenToText("Absence.AddVacation", "Tilføj ferie / fri"),
                    AbsenceGroup.CompanyAbsence => _translationProvider.TokenToText("Absence.AddCompanyAbsence", "Tilføj firma fravær"),
                    _ => _translationProvider.TokenToText("System.undefined", "Ikke defineret")
                };

                Title = title;
                // A new entry starts as a day registration on the selected day with the default
                // start and stop times.
                IsHoursRegistration = false;
                SelectedStartDate = SelectedDate.Date + DefaultStartTime();
                SelectedStopDate = SelectedDate.Date + DefaultStopTime();
            }

            // Validates every property at once, so the save command and flags reflect the loaded
            // or default values.
            ExecuteAllRules();
            
            // From here on, changing the type code or either date refreshes the matching project
            // list.
            ActionIsDependentOn("SelectedTypeCode", SetHasAnyProjects);
            ActionIsDependentOn("SelectedStartDate", SetHasAnyProjects);
            ActionIsDependentOn("SelectedStopDate", SetHasAnyProjects);
        }

        /// <summary>
        /// The cancel path clears both static flags before leaving. OnSave does not clear them.
        /// </summary>
        public async void GoBack()
        {
            PageInitialized = false;
            LastSelectedTypeCode = -1;
            await _navigationHelper.GoBackAsync();
        }

        /// <summary>
        /// Opens the page in create mode, passing the day and group that Initialize reads.
        /// </summary>
        public static async Task Create(NavigationHelper navigationHelper, DateTime selectedDate, AbsenceGroup absenceGroup)
        {
            var parms = new NavigationParameters
            {
                {"SelectedDate", selectedDate},
                {"AbsenceGroup", absenceGroup}
            };

            await navigationHelper.SafeNavigateAsync("StyledNavigationPage/EditAbsencePage", parms, true, true);
        }

        /// <summary>
        /// Opens the page in edit mode. The presence of the "DisplayEntry" key is what Initialize
        /// uses to choose editing.
        /// </summary>
        public static async Task Update(NavigationHelper navigationHelper, DisplayEntry displayEntry)
        {
            var parms = new NavigationParameters
            {
                {"DisplayEntry", displayEntry}
            };

            await navigationHelper.SafeNavigateAsync("StyledNavigationPage/EditAbsencePage", parms, true, true);
        }
        
        /// <summary>
        /// The project lookup is filtered by the current type code, date range and group. Its
        /// result overwrites the id, name and code, and the id setter reruns IsProjectSelected.
        /// </summary>
        private async void OnLookupProject()
        {
            var (selectedProjectId, selectedProjectName, selectedProjectCode) = await LookupAbsenceProjectPageViewModel.Lookup(
                _navigationHelper, SelectedTypeCode, SelectedProjectId, SelectedStartDate, SelectedStopDate, _absenceGroup);
            SelectedProjectId = selectedProjectId;
            SelectedProjectName = selectedProjectName;
            SelectedProjectCode = selectedProjectCode;
        }
        
        /// <summary>
        /// SaveVacationEntry, SaveSickLeaveEntry and SaveAbsenceEntry build the same fields and
        /// differ only in entry type and action. Dates carry no time, and the type code, group id
        /// and project id are passed to the action separately.
        /// </summary>
        private void SaveVacationEntry(float amount)
        {
            var vacationEntry = new VacationEntry(Id, GroupId)
            {
                FromDate = FromDate(SelectedStartDate),
                ToDate = ToDate(SelectedStopDate),
                FromTime = SelectedFrom,
                ToTime = SelectedTo,
                ResourceType = IsHoursRegistration ? ResourceType.Hourly : ResourceType.Daily,
                TimeValue = amount,
                Remark = Remark,
                Updated = DateTimeOffset.Now
            };

            _vacationEntryAction.Save(vacationEntry, SelectedTypeCode, GroupId, SelectedProjectId);
        }

        private void SaveSickLeaveEntry(float amount)
        {
            var sickLeaveEntry = new SickLeaveEntry(Id, GroupId)
            {
                FromDate = FromDate(SelectedStartDate),
                ToDate = ToDate(SelectedStopDate),
                FromTime = SelectedFrom,
                ToTime = SelectedTo,
                ResourceType = IsHoursRegistration ? ResourceType.Hourly : ResourceType.Daily,
                TimeValue = amount,
                Remark = Remark,
                Updated = DateTimeOffset.Now
            };

            _sickLeaveEntryAction.Save(sickLeaveEntry, SelectedTypeCode, GroupId, SelectedProjectId);
        }

        private void SaveAbsenceEntry(float amount)
        {
            var absenceEntry = new CompanyAbsenceEntry(Id, GroupId)
            {
                FromDate = FromDate(SelectedStartDate),
                ToDate = ToDate(SelectedStopDate),
                FromTime = SelectedFrom,
                ToTime = SelectedTo,
                ResourceType = IsHoursRegistration ? ResourceType.Hourly : ResourceType.Daily,
                TimeValue = amount,
                Remark = Remark,
                Updated = DateTimeOffset.Now
            };

            _companyAbsenceEntryAction.Save(absenceEntry, SelectedTypeCode, GroupId, SelectedProjectId);
        }
    }
}
