/*
 * Drives a page that creates or edits a salary registration. Initialize fills the form either from
 * a DisplayEntry (edit) or from the date and type parameters that Create supplies (new entry). It
 * then validates everything and ties OnEvaluate to the date, type code and amount. OnEvaluate
 * keeps the project selection consistent with the current type and date by re-subscribing to the
 * project stream. The attachment comes from "attachmentOptions" messages, or, when editing, from
 * the local attachment query or the attachment stream after a fetch request. OnSave stores any new
 * attachment, builds a SalaryEntry and saves it with the group and project ids before returning to
 * the root page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Prisatix.Xamarin;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Helpers;
using FenraLin.Integrations.HrApi;
using FenraLin.Interfaces;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.Views;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using FenraLin.ViewModels.Base;
using Prism.Commands;
using Xamarin.CommunityToolkit.Helpers;

namespace FenraLin.ViewModels
{
    /// <summary>
    /// The validation rules registered in LoadAllRules feed HasErrors, which decides whether
    /// SaveCommand can execute.
    /// </summary>
    public class EditSalaryPageViewModel : PageViewModelValidationBase
    {
        private readonly INavigationService _navigationService;
        private readonly NavigationHelper _navigationHelper;
        private readonly SalaryEntryAction _salaryEntryAction;
        private readonly FileAttachmentEntryAction _fileAttachmentEntryAction;
        private readonly AttachmentService _attachmentService;
        private readonly ILanguageService _languageService;
        private readonly ITranslationProvider _translationProvider;

        private readonly ProjectStream _projectStream;
        private readonly AttachmentStream _attachmentStream;


        private readonly HrService _hrService;
        private readonly Session _session;

        private readonly ServiceDispatcher _dispatcher;
        private readonly AttachmentQuery _attachmentQuery;

        /// <summary>
        /// Holds the current project-stream subscription. SetHasAnyProjects disposes it before
        /// subscribing again, so only the newest subscription stays live.
        /// </summary>
        private IDisposable _disposable;
        /// <summary>
        /// Set only in Initialize when an edited entry's attachment is not found locally. It is
        /// released in Dispose.
        /// </summary>
        private IDisposable _fileAttachmentStream;

        /// <summary>
        /// Starts signaled, so the first OnSave passes WaitOne(0). It stays unsignaled until OnSave
        /// reaches Set, so taps made while a save is running return at once.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);
        private AttachmentItem _attachment = null;
        public bool _noAttachment = true;
        private string _id;
        private bool _isEditingEntry = false;
        private string _groupId;
        private string _selectedAmount = string.Empty;
        /// <summary>
        /// -1 means no type chosen. The "Must select type code" rule requires a value above 0, so
        /// this default fails validation.
        /// </summary>
        private int _selectedTypeCode = -1;
        private string _selectedTypeName;
        private string _name = string.Empty;
        private bool _hasSelectedType;
        private bool _isValid;
        private bool _hasAnyProject;
        private int? _fileId = null;

        /// <summary>
        /// Static, so its value is shared by every instance of this view model. OnEvaluate compares
        /// it with SelectedTypeCode to detect a type change and clear the project.
        /// </summary>
        private static int LastSelectedTypeCode { get; set; }

        public AttachmentItem Attachment
        {
            get { return _attachment; }
            set { SetProperty(ref _attachment, value); }
        }

        public bool NoAttachment
        {
            get { return _noAttachment; }
            set { SetProperty(ref _noAttachment, value); }
        }


        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public bool IsEditingEntry
        {
            get { return _isEditingEntry; }
            set { SetProperty(ref _isEditingEntry, value); }
        }


        public string GroupId
        {
            get { return _groupId; }
            set { SetProperty(ref _groupId, value); }
        }

        /// <summary>
        /// The setter runs both amount rules. Initialize also registers OnEvaluate as dependent on
        /// this property.
        /// </summary>
        public string SelectedAmount
        {
            get => _selectedAmount;
            set
            {
                SetProperty(ref _selectedAmount, value);
                ExecuteAllRulesOnProperty(nameof(SelectedAmount));
            }
        }

        public int SelectedTypeCode
        {
            get => _selectedTypeCode;
            set
            {
                SetProperty(ref _selectedTypeCode, value);
                ExecuteAllRulesOnProperty(nameof(SelectedTypeCode));
            }
        }

        public string SelectedTypeName
        {
            get => _selectedTypeName;
            set
            {
                SetProperty(ref _selectedTypeName, value);
            }
        }

        public string Name
        {
            get => _name;
            set { SetProperty(ref _name, value);
                ExecuteAllRulesOnProperty(nameof(Name));
            }
        }

        /// <summary>
        /// OnEvaluate sets this from whether SelectedTypeCode currently has a validation error.
        /// Only while it is true does OnEvaluate record LastSelectedTypeCode.
        /// </summary>
        public bool HasSelectedType
        {
            get => _hasSelectedType;
            set
            {
                SetProperty(ref _hasSelectedType, value);
            }
        }


        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        public bool HasAnyProjects
        {
            get => _hasAnyProject;
            set => SetProperty(ref _hasAnyProject, value);
        }

        public int? FileId
        {
            get => _fileId;
            set { SetProperty(ref _fileId, value);
                ExecuteAllRulesOnProperty(nameof(_fileId));
            }
        }


        #region Project
        /// <summary>
        /// -1 means no project. IsProjectSelected and OnEvaluate treat values above 0 as a
        /// selection, and at exactly -1 IsProjectSelected also blanks the name and code.
        /// </summary>
        private int _selectedProjectId = -1;
        private string _selectedProjectName;
        private string _selectedProjectCode;
        private bool _hasSelectedProject;

        public int SelectedProjectId
        {
            get => _selectedProjectId;
            set
            {
                SetProperty(ref _selectedProjectId, value);
                ExecuteAllRulesOnProperty(nameof(SelectedProjectId));
            }
        }

        public string SelectedProjectName
        {
            get => _selectedProjectName;
            set => SetProperty(ref _selectedProjectName, value);
        }

        public string SelectedProjectCode
        {
            get => _selectedProjectCode;
            set => SetProperty(ref _selectedProjectCode, value);
        }

        public bool HasSelectedProject
        {
            get => _hasSelectedProject;
            set { SetProperty(ref _hasSelectedProject, value); }
        }

        /// <summary>
        /// Its can-execute check is !HasErrors, evaluated by the DelegateCommand.
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        public ICommand LookupTypeCommand { get; private set; }

        public ICommand LookupProjectCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public bool IsHoursRegistration
        {
            get => _isHoursRegistration;
            set => SetProperty(ref _isHoursRegistration, value);
        }

        public bool UseTimePickers
        {
            get => _useTimePickers;
            set => SetProperty(ref _useTimePickers, value);
        }

        public bool CanEdit
        {
            get => _canEdit;
            set => SetProperty(ref _canEdit, value);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        /// <summary>
        /// The single day of the registration. OnSave uses it for both FromDate and ToDate, and
        /// SetHasAnyProjects filters projects against it.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get => _selectedStartDate;
            set
            {
                SetProperty(ref _selectedStartDate, value);
                ExecuteAllRulesOnProperty(nameof(SelectedStartDate));
            }
        }

         /// <summary>
         /// Changing either bound reruns the rules of both From and To, so errors on the pair are
         /// recomputed together.
         /// </summary>
         public TimeSpan SelectedFrom
    {
        get => _selectedFrom;
        set { SetProperty(ref _selectedFrom, value);
                        ExecuteAllRulesOnProperty(nameof(SelectedFrom), nameof(SelectedTo));
        }
    }

    public TimeSpan SelectedTo
    {
        get => _selectedTo;
        set { SetProperty(ref _selectedTo, value);
                        ExecuteAllRulesOnProperty(nameof(SelectedFrom), nameof(SelectedTo));
        }
    }

        /// <summary>
        /// 08:00. In create mode it is added to SelectedDate to form SelectedStartDate.
        /// </summary>
        private static TimeSpan DefaultStartTime() => new TimeSpan(8, 0, 0);

        private static TimeSpan DefaultStopTime() => new TimeSpan(16, 0, 0);

        /// <summary>
        /// FromDate and ToDate both drop the time of day. For example, a start of 08:00 on the
        /// chosen day becomes midnight of that same day for both ends of the saved entry.
        /// </summary>
        private static DateTime FromDate(DateTime dateTime) => dateTime.Date;

        private static DateTime ToDate(DateTime dateTime) => dateTime.Date;

        private string _remark = string.Empty;
        private string _title = string.Empty;
        private bool _isHoursRegistration;
        private bool _useTimePickers;
        private bool _canEdit = true;
        private DateTime _selectedDate;
        /// <summary>
        /// MinValue until Initialize sets a real date.
        /// </summary>
        private DateTime _selectedStartDate = DateTime.MinValue;
        private TimeSpan _selectedFrom;
        private TimeSpan _selectedTo;

        public string Remark
        {
            get => _remark;
            set => SetProperty(ref _remark, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        #endregion

        public EditSalaryPageViewModel(
            INavigationService navigationService,
            NavigationHelper navigationHelper,
            SalaryEntryAction salaryEntryAction,
            ILanguageService languageService,
            AttachmentService attachmentService,
            ITranslationProvider translationProvider,
            FileAttachmentEntryAction fileAttachmentEntryAction,
            ProjectStream projectStream,
            HrService hrService,
            Session session,
            AttachmentStream attachmentStream,
            ServiceDispatcher serviceDispatcher,
            AttachmentQuery attachmentQuery,
            IConnectivity connectivity) : base (connectivity)
        {
            _navigationService = navigationService;
            _navigationHelper = navigationHelper;
            _salaryEntryAction = salaryEntryAction;
            _attachmentService = attachmentService;
            _dispatcher = serviceDispatcher;
            _fileAttachmentEntryAction = fileAttachmentEntryAction;
            _hrService = hrService;
            _session = session;
            _languageService = languageService;
            _translationProvider = translationProvider;
            _projectStream = projectStream;
            _attachmentStream = attachmentStream;
            _attachmentQuery = attachmentQuery;


            SaveCommand = new DelegateCommand(OnSave, () => !HasErrors);
            LookupTypeCommand = new DelegateCommand(OnLookupType);
            LookupProjectCommand = new DelegateCommand(OnLookupProject);
            CancelCommand = new DelegateCommand(GoBack);

            // Each AttachmentAction that EditSalaryPage sends with this key goes to SetAttachment.
            // The subscription is removed in Dispose.
            MessagingCenter.Subscribe<EditSalaryPage, AttachmentAction>(
                this,
                "attachmentOptions",
                async (page, arg) => await SetAttachment(arg));


        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes on both the disposing and non-disposing paths. The two stream
            // subscriptions are released only when disposing is true.
            MessagingCenter.Unsubscribe<EditSalaryPage, AttachmentAction>(this, "attachmentOptions");
            if (disposing)
            {
                _disposable?.Dispose();
                _fileAttachmentStream?.Dispose();
            }
           

            base.Dispose(disposing);
        }

        protected override void LoadAllRules()
        {
            // Registered first on SelectedProjectId. IsProjectSelected always returns true, so
            // this rule never reports an error, but each run refreshes HasSelectedProject and
            // blanks the name and code when the id is -1.
            AddRuleToProperty("Always true, but need to execute code before other validations",
                () => IsProjectSelected(),
                nameof(SelectedProjectId));

            // Basic rules
            AddRuleToProperty("Must enter an amount",
                () => !string.IsNullOrEmpty(SelectedAmount),
                nameof(SelectedAmount));

            // Passes if either culture can parse the text. AllowDecimalPoint alone permits no
            // sign, spaces or thousands separators. So "12,5" parses under da-DK and "12.5" under
            // en-US, while "-3" fails both.
            AddRuleToProperty("Must enter an amount",
                () => float.TryParse(SelectedAmount, NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("da-DK"), out _) || float.TryParse(SelectedAmount, NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out _),
                nameof(SelectedAmount));

            AddRuleToProperty("Must select type code",
                () => SelectedTypeCode > 0,
                nameof(SelectedTypeCode));

            // Name.Length is read directly, so Name is kept non-null: it starts empty, and
            // Initialize replaces a null name with "" when editing.
            AddRuleToProperty("Name cannot exceed 30 characters",
                () => Name.Length <= 30,
                nameof(Name));
        }

        /// <summary>
        /// Acts as a side-effect hook for the first rule rather than a real check. It syncs
        /// HasSelectedProject with the id and always returns true.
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
        /// The order matters. HasSelectedType is computed first, so LastSelectedTypeCode is
        /// recorded only for a valid type. The type comparison also happens before that update.
        /// Example: last type 10, the user picks 20, so the project is cleared and 20 is recorded;
        /// a later call with 20 keeps the project. Resetting SelectedProjectId reruns its rules.
        /// The fromTimePicker argument is not read.
        /// </summary>
        private void OnEvaluate(bool fromTimePicker = false)
        {
            // Show types if there are no errors in the property SelectedTypeCode
            HasSelectedType = !PropertyHasError(nameof(SelectedTypeCode));

            HasSelectedProject = SelectedProjectId > 0;

            // Reset project if type has been changed
            if (LastSelectedTypeCode != SelectedTypeCode)
            {
                SelectedProjectId = -1;
                SelectedProjectCode = string.Empty;
                SelectedProjectName = string.Empty;
            }
            
            if (HasSelectedType)
            {
                LastSelectedTypeCode = SelectedTypeCode;
            }

            SetHasAnyProjects();
        }

        /// <summary>
        /// Each stream emission keeps the projects whose salary codes contain the type code as a
        /// string and whose start and end dates enclose SelectedStartDate's day. A project with a
        /// null StartDate or EndDate never matches, because the lifted comparison is false. The
        /// values are read when the emission arrives. A selection is cleared only when some
        /// projects match but not the selected one.
        /// </summary>
        private void SetHasAnyProjects()
        {
            _disposable?.Dispose();
            _disposable = _projectStream.Projects
                .Subscribe(modelList =>
                {
                    var projects = modelList.Where(x => x.SalaryCodes.Any(y => y.Code == SelectedTypeCode.ToString())
                                                    && x.StartDate?.Date <= SelectedStartDate.Date 
                                                    && x.EndDate?.Date >= SelectedStartDate.Date);

                    HasAnyProjects = projects.Any();

                    //Clear selectedProject if
                    if (SelectedProjectId > 0 && HasAnyProjects)
                    {
                        var hasSelectedProjectInList = projects.Any(x => x.ProjectId == SelectedProjectId);
                        if (!hasSelectedProjectInList)
                        {
                            SelectedProjectId = -1;
                            SelectedProjectCode = string.Empty;
                            SelectedProjectName = string.Empty;
                        }
                    }
                });
        }

        /// <summary>
        /// The service gets both the action and the current attachment, and its result replaces
        /// Attachment. A null result sets NoAttachment to true.
        /// </summary>
        private async Task SetAttachment(AttachmentAction action)
        {
            Attachment = await _attachmentService.SolveAttachment(action, _attachment);

            NoAttachment = Attachment == null;
        }

        /// <summary>
        /// An async void command handler.
        /// </summary>
        private async void OnSave()
        {
            //War on stupid ppl
            if (!_signal.WaitOne(0))
                return;

            var dyna = DependencyService.Get<IPrisatix>();
            var dynaAction = dyna.EnterAction("Create salary registration");

            FileAttachment file = null;
            // The attachment is saved first, so its generated Id can go into the entry's
            // AttachmentId.
            if (!NoAttachment)
                file = _fileAttachmentEntryAction.Save(new FileAttachment
                {
                    SyncAction = SyncAction.Create,
                    FileName = _attachment.Name,
                    FileData = _attachment.Data,
                    LastUpdated = DateTimeOffset.Now
                });

            // Id and GroupId are null for a new entry and come from the DisplayEntry when editing.
            // FileInfo carries the file id loaded in Initialize, while AttachmentId carries the
            // attachment saved just above, if any.
            var salaryEntry = new SalaryEntry(Id, GroupId)
            {
                FromDate = FromDate(SelectedStartDate),
                ToDate = ToDate(SelectedStartDate),
                FromTime = SelectedFrom,
                ToTime = SelectedTo,
                Updated = DateTimeOffset.Now,
                Value = SelectedAmount.GetAsFloat(),
                Remark = Remark,
                FileInfo = FileId,
                AttachmentId = file?.Id,
                Name = Name,
                SyncAction = SyncAction.Create,
                SalaryId = SelectedTypeCode
            };

            // The project id is passed separately and is -1 when no project is selected.
            _salaryEntryAction.Save(salaryEntry, GroupId, SelectedProjectId);
            await _navigationHelper.GoBackToRootAsync();
            // The dyna action is left, and the signal reopened, only after navigation to the root
            // has completed.
            dynaAction.LeaveAction();
            _signal.Set();
        }

        /// <summary>
        /// The type cannot be changed in edit mode. Otherwise this navigates back one page, passing
        /// the current SelectedTypeName.
        /// </summary>
        private async void OnLookupType()
        {
            if (IsEditingEntry)
                return;

            await _navigationService.GoBackAsync(new NavigationParameters { { "SelectedTypeName", SelectedTypeName } });
        }

        /// <summary>
        /// The mode is chosen by the presence of "DisplayEntry". All fields are filled before the
        /// ActionIsDependentOn registrations, so the fill itself does not trigger OnEvaluate.
        /// OnEvaluate then runs explicitly: once in create mode and twice in edit mode.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            IsEditingEntry = parameters.ContainsKey("DisplayEntry");
            
            if (IsEditingEntry)
            {
                var displayEntry = (DisplayEntry)parameters["DisplayEntry"];
                Title = _translationProvider.TokenToText("SalaryPage.EditTitle", "Rediger Arbejde");

                Id = displayEntry.Id;
                GroupId = displayEntry.GroupId;
                SelectedDate = displayEntry.FromDate.DateTime;
                SelectedStartDate = displayEntry.FromDate.DateTime;
                SelectedFrom = displayEntry.FromTime;
                SelectedTo = displayEntry.ToTime;
                SelectedAmount = displayEntry.Amount.RemoveTrailingZerosFromNumericValue();
                SelectedTypeCode = displayEntry.TypeCode;
                // Set to the loaded type, so the OnEvaluate call below sees no type change and
                // keeps the loaded project.
                LastSelectedTypeCode = displayEntry.TypeCode;
                SelectedTypeName = displayEntry.TypeName;
                Remark = displayEntry.Remark;
                Name = displayEntry.Name ?? "";
                FileId = displayEntry.FileAttachmentId;

                SelectedProjectId = displayEntry.ProjectId;
                SelectedProjectName = displayEntry.ProjectName;
                SelectedProjectCode = displayEntry.ProjectCode;

                //Check if there is an attachment
                if (displayEntry.FileAttachmentId != null)
                {
                    // First looks for the attachment among the locally stored attachments.
                    var file = _attachmentQuery.AllAttachments().FirstOrDefault(x => x.Id == displayEntry.FileAttachmentId);

                    if (file == null)
                    {
                        //Query the stream for a attachment maybe out of sync
                        _fileAttachmentStream = _attachmentStream.Attachments.Subscribe(async onNext =>
                        {
                            var attachments = onNext.Where(x => x.Id == displayEntry.FileAttachmentId).ToList();
                            NoAttachment = !attachments.Any();
                            if (!NoAttachment)
                            {
                                file = attachments.First();

                                string[] parts = file.FileName.Split(".", StringSplitOptions.None);
                                var extension = parts.Last();
                                var attachmentFactory = AttachmentItemFactory.FindFactory(extension);
                                NoAttachment = false;
                                Attachment = attachmentFactory.GetAttachmentItem(file);
                            }
                        });
                        // Asks the dispatcher to fetch this file under the key "fileFetch."
                        // followed by the id.
                        _dispatcher.OnRequest($"fileFetch.{displayEntry.FileAttachmentId}");
                    }
                    else
                    {
                        string[] parts = file.FileName.Split(".", StringSplitOptions.None);
                        var extension = parts.Last();
                        var attachmentFactory = AttachmentItemFactory.FindFactory(extension);
                        NoAttachment = false;
                        Attachment = attachmentFactory.GetAttachmentItem(file);
                    }
                }
                
                // An edited entry counts as hours registration only for the Hours resource type.
                // New entries are always set to true below.
                IsHoursRegistration = displayEntry.ResourceType == ResourceType.Hours;
                OnEvaluate();
            }
            else
            {
                // These three keys are exactly the ones the static Create method puts into its
                // navigation parameters.
                SelectedDate = (DateTime)parameters["SelectedDate"];
                SelectedTypeCode = (int)parameters["SelectedTypeCode"];
                SelectedTypeName = (string)parameters["SelectedTypeName"];
                // Name defaults to the type name. The dependency registered below keeps
                // overwriting Name whenever SelectedTypeName changes.
                Name = SelectedTypeName;
                HasSelectedType = true;
                Title = _translationProvider.TokenToText("SalaryPage.Title", "Tilføj Arbejde");
                IsHoursRegistration = true;
                // The chosen day at 08:00.
                SelectedStartDate = SelectedDate.Date + DefaultStartTime();
            }

            // Validates the filled state once, so HasErrors and SaveCommand reflect it from the
            // start.
            ExecuteAllRules();
            ActionIsDependentOn(nameof(SelectedStartDate), () => OnEvaluate());
            ActionIsDependentOn(nameof(SelectedTypeCode), () => OnEvaluate());
            ActionIsDependentOn(nameof(SelectedTypeName), () => Name = SelectedTypeName);
            ActionIsDependentOn(nameof(SelectedAmount), () => OnEvaluate());

            OnEvaluate();
        }

        private async void GoBack()
        {
            await _navigationHelper.GoBackToRootAsync();
        }

        /// <summary>
        /// Entry point for a new registration. It navigates to "EditSalaryPage" with forceReload,
        /// using the parameters that Initialize reads in create mode.
        /// </summary>
        public static async Task Create(NavigationHelper navigationHelper, DateTime selectedDate, TypeSelection typeSelected)
        {
            var parms = new NavigationParameters
            {
                {"SelectedDate", selectedDate},
                {"SelectedTypeCode", typeSelected.TypeCode},
                {"SelectedTypeName", typeSelected.Name}
            };

            await navigationHelper.SafeNavigateAsync("EditSalaryPage", parms, forceReload: true);
        }

        /// <summary>
        /// Entry point for editing. It passes only the DisplayEntry and navigates through
        /// "StyledNavigationPage".
        /// </summary>
        public static async Task Update(NavigationHelper navigationHelper, DisplayEntry displayEntry)
        {
            var parms = new NavigationParameters
            {
                {"DisplayEntry", displayEntry},
            };

            await navigationHelper.SafeNavigateAsync("StyledNavigationPage/EditSalaryPage", parms, forceReload: true);
        }

        /// <summary>
        /// Lookup returns a tuple that is assigned to all three project properties.
        /// SelectedStartDate is passed for both ends of the date range. Assigning SelectedProjectId
        /// reruns its rules.
        /// </summary>
        private async void OnLookupProject()
        {
            (SelectedProjectId, SelectedProjectName, SelectedProjectCode) = await LookupSalaryProjectPageViewModel.Lookup(_navigationHelper, SelectedTypeCode, SelectedProjectId, SelectedStartDate, SelectedStartDate);
        }
    }
}
