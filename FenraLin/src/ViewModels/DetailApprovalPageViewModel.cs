/*
 * Shows one salary or absence registration for approval and lets the user approve it, reject it
 * with a reason, go back, or open its attached file. Initialize reads the entry passed in
 * navigation, filters the registrations stream to it, and rebuilds the displayed rows each time
 * the stream emits; if the stream returns no matching model, the page navigates back. When the
 * entry links a file, CanPerformActionOnRegistration stays false until the attachment is found
 * locally or arrives on the attachment stream after a fetch request. All subscriptions share one
 * CompositeDisposable released in Dispose, and the commands rely on Entry being set by Initialize
 * first.
 */
using DynamicData.Binding;
using DryIoc;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.UserControls;
using FenraLin.UserControls.Dialog;
using FenraLin.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials.Interfaces;
using Prisatix.Xamarin;

namespace FenraLin.ViewModels
{
    public class DetailApprovalPageViewModel : PageViewModelBase
    {
        #region --- Read Only Properties ---
        /// <summary>
        /// Filtered in Initialize to the single registration shown; its All sequence drives Entry,
        /// ShowButtons and UserInputs.
        /// </summary>
        readonly RegistrationsStream _employeeSalaryEntryStream;
        readonly NavigationHelper _navigationHelper;
        readonly EmployeeSalaryEntryAction _salarySaveAction;
        readonly EmployeeAbsenceEntryAction _absenceSaveAction;
        readonly ServiceDispatcher _dispatcher;
        readonly AttachmentQuery _attachmentQuery;
        readonly AttachmentStream _attachmentStream;
        readonly AttachmentService _attachmentService;
        /// <summary>
        /// Rows bound by the page; replaced as a whole on every stream emission.
        /// </summary>
        public ObservableCollectionExtended<UserInput> UserInputs { get; private set; }
        /// <summary>
        /// Static, so it is resolved once from the app container when the class is first used and
        /// shared by every instance.
        /// </summary>
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();
        #endregion

        #region --- Properties ---
        /// <summary>
        /// Collects the subscriptions made in Initialize and GetFileAttachment so Dispose can end
        /// them together.
        /// </summary>
        private CompositeDisposable SubscriptionDisposable { get; set; }

        /// <summary>
        /// Starts as the navigation entry and is replaced by the salary or absence model whenever
        /// the stream emits.
        /// </summary>
        private DisplayEntryWithEmployeeName _entry;
        public DisplayEntryWithEmployeeName Entry 
        { 
            get => _entry; 
            set => SetProperty(ref _entry, value); 
        }

        private bool _showHasFile;
        public bool ShowHasFile 
        { 
            get => _showHasFile; 
            set => SetProperty(ref _showHasFile, value); 
        }

        /// <summary>
        /// Recomputed on each emission; true only when Entry.SyncAction is None.
        /// </summary>
        private bool _showButtons;
        public bool ShowButtons 
        { 
            get => _showButtons; 
            set => SetProperty(ref _showButtons, value); 
        }

        /// <summary>
        /// False while a linked attachment is still unresolved; true when there is no attachment or
        /// once its item is built.
        /// </summary>
        private bool _canPerformActionOnRegistration;
        public bool CanPerformActionOnRegistration 
        { 
            get => _canPerformActionOnRegistration; 
            set => SetProperty(ref _canPerformActionOnRegistration, value); 
        }

        /// <summary>
        /// Built in GetFileAttachment; stays null for entries without an attachment.
        /// </summary>
        private AttachmentItem _attachment = null;
        public AttachmentItem Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }
        #endregion

        #region --- Commands ---
        public ICommand SaveCommand { get; private set; }
        public ICommand RejectCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand OpenAttachmentCommand { get; private set; }
        #endregion

        #region --- Overrides ---
        /// <summary>
        /// Only stores services, creates the subscription container and row collection, and binds
        /// commands; nothing is loaded until Initialize runs.
        /// </summary>
        public DetailApprovalPageViewModel(RegistrationsStream registrationsStream,
                                           ITranslationProvider translationProvider,
                                           EmployeeSalaryEntryAction _salarySave,
                                           EmployeeAbsenceEntryAction _absenceSave,
                                           AttachmentService attachmentService,
                                           NavigationHelper navigationHelper,
                                           ServiceDispatcher serviceDispatcher,
                                           AttachmentQuery attachmentQuery,
                                           AttachmentStream attachmentStream,
                                           IConnectivity connectivity) : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _employeeSalaryEntryStream = registrationsStream;
            _salarySaveAction = _salarySave;
            _absenceSaveAction = _absenceSave;
            _attachmentService = attachmentService;
            SubscriptionDisposable = new CompositeDisposable();
            UserInputs = new ObservableCollectionExtended<UserInput>();

            SaveCommand = new DelegateCommand(OnSave);
            RejectCommand = new DelegateCommand(OnReject);
            CancelCommand = new DelegateCommand(GoBack);
            OpenAttachmentCommand = new DelegateCommand(OnOpenAttachment);
            _dispatcher = serviceDispatcher;
            _attachmentQuery = attachmentQuery;
            _attachmentStream = attachmentStream;
        }

        /// <summary>
        /// Pushes a popup that collects the reason. Its RejectCommand marks the entry's group
        /// Disapproved with the typed message through the action matching Entry.Type, closes the
        /// popup and leaves the page; for any other type no status changes but the popup still
        /// closes and the page still goes back. CancelCommand only closes the popup.
        /// </summary>
        private async void OnReject()
        {
            var rejectCommand = new Command<string>(async (rejectMessage) =>
            {
                if (_entry.Type == DisplayType.EmployeeAbsence)
                {
                    _absenceSaveAction.ChangeStatusOfRegistration(Entry.GroupId, ApprovalStatus.Disapproved, rejectMessage);
                }
                if (_entry.Type == DisplayType.EmployeeSalary)
                {
                    _salarySaveAction.ChangeStatusOfRegistration(Entry.GroupId, ApprovalStatus.Disapproved, rejectMessage);
                }

                await PopupNavigation.Instance.PopAsync();
                await _navigationHelper.GoBackAsync();
            });

            Command cancelCommand = new Command(async () =>
            {
                await PopupNavigation.Instance.PopAsync();
            });

            // The true argument asks Rg.Plugins.Popup to animate the push.
            await PopupNavigation.Instance.PushAsync(new RejectReasonPopup() { RejectCommand = rejectCommand, CancelCommand = cancelCommand }, true);
        }

        /// <summary>
        /// Approves the registration inside a Prisatix user action; the action is left only after
        /// navigation back completes.
        /// </summary>
        private async void OnSave()
        {
            Prisatix.Xamarin.IPrisatix prisatix = DependencyService.Get<Prisatix.Xamarin.IPrisatix>();
            IRootAction userAction = prisatix.EnterAction("Approve registration");
            // Same type split as rejection, with Approved and no message; the group id, not the
            // entry id, identifies what changes status.
            if (_entry.Type == DisplayType.EmployeeAbsence)
            {
                _absenceSaveAction.ChangeStatusOfRegistration(Entry.GroupId, ApprovalStatus.Approved, null);
            }
            if (_entry.Type == DisplayType.EmployeeSalary)
            {
                _salarySaveAction.ChangeStatusOfRegistration(Entry.GroupId, ApprovalStatus.Approved, null);
            }

            await _navigationHelper.GoBackAsync();
            userAction.LeaveAction();
        }

        /// <summary>
        /// Also called from the stream subscription when the filtered registration disappears.
        /// </summary>
        private async void GoBack()
        {
            await _navigationHelper.GoBackAsync();
        }

        /// <summary>
        /// Passes the current Attachment, which is null until GetFileAttachment has resolved it.
        /// </summary>
        public async void OnOpenAttachment()
        {
            await _attachmentService.SolveAttachment(AttachmentAction.OpenAttachment, _attachment);
        }


        /// <summary>
        /// Expects the navigation parameter "EmployeeSalaryDisplayEntry"; a value of another type
        /// makes the cast throw, and a null value fails at inputEntry.Id below.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            DisplayEntryWithEmployeeName inputEntry = (DisplayEntryWithEmployeeName)parameters["EmployeeSalaryDisplayEntry"];
            Entry = inputEntry;

            // Filters are set before subscribing to All: the entry id, its group id, and both
            // salary and absence types.
            _employeeSalaryEntryStream.NoChangeSets = true;
            _employeeSalaryEntryStream.InitFilters(inputEntry.Id, inputEntry.GroupId, DisplayType.EmployeeSalaryAndAbsence);
            _employeeSalaryEntryStream.All
                .Subscribe(modelList =>
                {
                    // Lists emitted while the stream reports Initializing are ignored, so they
                    // neither navigate back nor rebuild rows.
                    if (_employeeSalaryEntryStream.Initializing) return;

                    var model = modelList.FirstOrDefault();
                    // No matching registration: leave the page and skip the rebuild.
                    if (model == null)
                    {
                        GoBack();
                        return;
                    }

                    // Reads Entry before this emission's model is assigned below, so the flag
                    // comes from the previous value (the navigation entry on the first pass).
                    ShowButtons = Entry.SyncAction == SyncAction.None;

                    var userInputs = new List<UserInput>();

                    // Salary model: one row per element. For Timer or Day resources the row name
                    // is the translated unit instead of the element description; the value is
                    // parsed as a decimal with trailing zeros removed.
                    var salaryEntry = model as EmployeeSalaryDisplayEntry;
                    if (salaryEntry != null)
                    {
                        Entry = salaryEntry;
                        userInputs = salaryEntry.Elements.Select(input => new UserInput()
                        {
                            Name = Entry.ResourceType switch
                            {
                                ResourceType.Timer => TranslateProvider.TokenToText("Unit.Hours", "timer"),
                                ResourceType.Day => TranslateProvider.TokenToText("Unit.Days", "dage"),
                                _ => input.Description
                            },
                            Value = input.Value.GetAsDecimal().RemoveTrailingZerosFromNumericValue(),
                            Type = input.ElementType,
                        }).ToList();
                    }

                    // Absence model: rows are added to the list, so the order is time range,
                    // summed duration, then project.
                    var absenceEntry = model as EmployeeAbsenceDisplayEntry;
                    if (absenceEntry != null)
                    {
                        Entry = absenceEntry;

                        // The time row appears only when both times are non-zero; 08:00 to 16:00
                        // shows "08:00:00 - 16:00:00" using TimeSpan formatting.
                        if (Entry.FromTime != TimeSpan.Zero && Entry.ToTime != TimeSpan.Zero)
                        {
                            userInputs.Add(new UserInput() { Name = TranslateProvider.TokenToText("Unit.Hours", "timer"), Value = $"{Entry.FromTime} - {Entry.ToTime}", Type = SalaryInputType.Information });
                        }


                        // Durations of all elements are added into the first one, e.g. 2, 3 and
                        // 1.5 give a single row of 6.5; an empty Elements list adds no duration
                        // row.
                        var masterElement = absenceEntry.Elements.FirstOrDefault();
                        if (masterElement is not null)
                        {
                            for (int index = 1; index < absenceEntry.Elements.Count; index++)
                            {
                                masterElement.Duration += absenceEntry.Elements[index].Duration;
                            }

                            userInputs.Add(new UserInput()
                            {
                                Name = Entry.ResourceType switch
                                {
                                    ResourceType.Timer => TranslateProvider.TokenToText("Unit.Hours", "timer"),
                                    ResourceType.Day => TranslateProvider.TokenToText("Unit.Days", "dage"),
                                    ResourceType.Amount => "Beløb",
                                    _ => masterElement.Name
                                },
                                Value = masterElement.Duration?.RemoveTrailingZerosFromNumericValue(),
                                Type = SalaryInputType.Information,
                            });
                        }
                    }

                    // Either model type gets the project row last, and only when a project name is
                    // present.
                    if (!string.IsNullOrEmpty(model.ProjectName))
                    {
                        userInputs.Add(new UserInput() { Name = TranslateProvider.TokenToText("System.Project", "Projekt"), Value = model.ProjectName, Type = SalaryInputType.Input });
                    }

                    // Load clears and refills the collection; suspending notifications makes the
                    // bound view receive one reset instead of one change per row.
                    using (UserInputs.SuspendNotifications())
                    {
                        UserInputs.Load(userInputs);
                    }
                })
                .DisposeWith(SubscriptionDisposable)
                ;

            // Checked once, against the entry as it is at this point; approval readiness waits for
            // GetFileAttachment, which may finish synchronously when the file is already stored.
            if (Entry.FileAttachmentId.HasValue)
            {
                CanPerformActionOnRegistration = false;
                GetFileAttachment(Entry.FileAttachmentId.Value);
                ShowHasFile = true;
            }
            else
            {
                CanPerformActionOnRegistration = true;
            }
        }

        /// <summary>
        /// Looks in the local attachment query first. If absent, it subscribes to the attachment
        /// stream and then asks the dispatcher for "fileFetch.&lt;id&gt;", e.g. "fileFetch.42";
        /// subscribing before the request lets a result published in response reach the handler.
        /// Emissions without the id are ignored.
        /// </summary>
        private void GetFileAttachment(int fileAttachmentId)
        {
            FileAttachment file = _attachmentQuery.AllAttachments().FirstOrDefault(x => x.Id == fileAttachmentId);

            if (file is null)
            {
                _attachmentStream.Attachments.Subscribe(async onNext =>
                {
                    var attachments = onNext.Where(x => x.Id == fileAttachmentId).ToList();
                    var hasAttachments = attachments.Any();
                    if (hasAttachments)
                    {
                        file = attachments.First(); //There should only be one

                        // The file type is the text after the last dot: "report.final.pdf" gives
                        // "pdf", and a name without a dot yields the whole name.
                        var attachmentNameArray = file.FileName.Split(".");
                        var attachmentFiletype = attachmentNameArray.Last();

                        var attachmentFactory = AttachmentItemFactory.FindFactory(attachmentFiletype);

                        Attachment = attachmentFactory.GetAttachmentItem(file);
                        CanPerformActionOnRegistration = true;
                    }
                })
                .DisposeWith(SubscriptionDisposable);
                // This subscription is also added to SubscriptionDisposable, so it ends with the
                // view model.
                _dispatcher.OnRequest("fileFetch." + fileAttachmentId);
            }
            else
            {
                var attachmentNameArray = file.FileName.Split(".");
                var attachmentFiletype = attachmentNameArray.Last();

                // Same factory lookup as the stream branch, run at once because the file is
                // already stored.
                var attachmentFactory = AttachmentItemFactory.FindFactory(attachmentFiletype);

                Attachment = attachmentFactory.GetAttachmentItem(file);
                CanPerformActionOnRegistration = true;
            }
        }

        /// <summary>
        /// Subscriptions are released only on explicit disposal, before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) SubscriptionDisposable?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Row shown in UserInputs; Type is a public field, not a property.
        /// </summary>
        public class UserInput
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public SalaryInputType Type;
        }
        #endregion
    }
}
