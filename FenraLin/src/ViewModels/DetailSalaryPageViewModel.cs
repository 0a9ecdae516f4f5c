/*
 * Shows one salary registration, keeps it current from the registrations stream, and offers
 * editing, deletion and opening of its file attachment. ShowDetail navigates here with the entry
 * under the "DisplayEntry" key; Initialize reads it, filters the registrations stream to that
 * entry and subscribes, leaving the page when the stream reports the row gone. The attachment
 * comes either from the local attachment query or, if it is not stored yet, from a backend fetch
 * whose result arrives on the attachment stream. All stream subscriptions share one
 * CompositeDisposable, which is cleared before a delete and disposed with the view model.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows.Input;
using FenraLin.Database.Actions;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using FenraLin.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class DetailSalaryPageViewModel : PageViewModelBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly SalaryEntryAction _salaryEntryAction;
        private readonly RegistrationsStream _registrationsStream;
        private readonly AttachmentStream _attachmentStream;
        private readonly AttachmentService _attachmentService;
        private readonly ITranslationProvider _translationProvider;
        private readonly ServiceDispatcher _dispatcher;
        private readonly AttachmentQuery _attachmentQuery;

        private bool _showProject;
        private bool _showHasFile;
        /// <summary>
        /// Starts signaled so the first delete tap gets through; WaitOne(0) in OnDelete then resets
        /// it, so further taps return at once until the prompt is finished.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);
        private AttachmentItem _attachment = null;
        private DisplayEntry _entry;
        private string _groupId = string.Empty;

        public DetailSalaryPageViewModel(NavigationHelper navigationHelper, SalaryEntryAction salaryEntryAction, RegistrationsStream registrationsStream,
            AttachmentStream attachmentStream, ITranslationProvider translationProvider, AttachmentService attachmentService,
            ServiceDispatcher serviceDispatcher, AttachmentQuery attachmentQuery, IConnectivity connectivity)
            : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _salaryEntryAction = salaryEntryAction;
            _registrationsStream = registrationsStream;
            _attachmentStream = attachmentStream;
            _translationProvider = translationProvider;
            _dispatcher = serviceDispatcher;
            _attachmentQuery = attachmentQuery;
            _attachmentService = attachmentService;

            // Commands
            UpdateCommand = new DelegateCommand(OnUpdate);
            DeleteCommand = new DelegateCommand(OnDelete);
            OpenAttachmentCommand = new DelegateCommand(OnOpenAttachment);

            // Collects the subscriptions made in Initialize and GetFileAttachment so they can be
            // ended together.
            SubscriptionDisposable = new CompositeDisposable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Ends every stream subscription so no callback updates the view model after
                // disposal.
                SubscriptionDisposable.Dispose();
            }
            base.Dispose(disposing);
        }

        private CompositeDisposable SubscriptionDisposable { get; set; }


        public ICommand UpdateCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand OpenAttachmentCommand { get; private set; }

        /// <summary>
        /// Passes the currently shown Entry, which the registrations subscription may have replaced
        /// since Initialize.
        /// </summary>
        public async void OnUpdate()
        {
            await EditSalaryPageViewModel.Update(_navigationHelper, Entry);
        }

        public async void OnOpenAttachment()
        {
            // Passes whatever attachment has been resolved so far; the field stays null until
            // GetFileAttachment sets it.
            await _attachmentService.SolveAttachment(AttachmentAction.OpenAttachment, _attachment);
        }

        public async void OnDelete()
        {
            // Zero timeout makes this a non-blocking check: if a delete prompt is already open,
            // the tap is dropped instead of queued.
            if (!_signal.WaitOne(0)) return;

            var alertTitle = _translationProvider.TokenToText("DetailPage.Alert.Delete.Title", "Advarsel");
            var alertMessage = _translationProvider.TokenToText("DetailPage.Alert.Delete.Message", "Du er ved at slette din registrering. Ønsker du at fortsætte?");
            var alertYes = _translationProvider.TokenToText("System.Yes", "Ja");
            var alertNo = _translationProvider.TokenToText("System.No", "Nej");

            if (await Application.Current.MainPage.DisplayAlert(alertTitle, alertMessage, alertYes, alertNo))
            {
                // Deleting the row also makes the registrations stream emit an empty list, so the
                // subscriptions are ended first to keep the subscription from navigating back again.
                SubscriptionDisposable.Clear();
                // Deletes by the Id and GroupId of the entry currently shown.
                _salaryEntryAction.Delete(Entry.Id, Entry.GroupId);
                GoBack();
            }

            // Runs after both a confirmed and a cancelled prompt, reopening the gate for the next
            // tap.
            _signal.Set();
        }

        public bool ShowProject
        {
            get => _showProject;
            set => SetProperty(ref _showProject, value);
        }

        public bool ShowHasFile
        {
            get => _showHasFile;
            set => SetProperty(ref _showHasFile, value);
        }

        public AttachmentItem Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }
        public string GroupId
        {
            get => _groupId;
            set => SetProperty(ref _groupId, value);
        }

        public DisplayEntry Entry
        {
            get => _entry;
            set => SetProperty(ref _entry, value);
        }

        private async void GoBack()
        {
            await _navigationHelper.GoBackAsync();
        }

        public override void Initialize(INavigationParameters parameters)
        {
            var entry = (DisplayEntry)parameters["DisplayEntry"];
            Entry = entry;

            // The stream is configured and filtered to this entry's id, group and type before
            // subscribing, so the first item of each emitted list is taken to be this entry.
            _registrationsStream.NoChangeSets = true;
            _registrationsStream.InitFilters(entry.Id, entry.GroupId, entry.Type);

            _registrationsStream.All
                .Subscribe(modelList =>
                {
                    // Emissions while the stream is still initializing are ignored, so the entry
                    // passed in navigation stays on screen until then.
                    if (_registrationsStream.Initializing)
                    {
                        return;
                    }

                    var model = modelList.FirstOrDefault();
                    // An empty list means the registration no longer exists, so the page navigates
                    // back.
                    if (model == null)
                    {
                        GoBack();
                        return;
                    }

                    Entry = model;
                    // A ProjectId of zero or less hides the project section.
                    ShowProject = Entry.ProjectId > 0;

                    // SetProperty skips notification when the new model compares equal to the old
                    // one, so the view is told explicitly to re-read Entry.
                    RaisePropertyChanged(nameof(Entry));
                })
                .DisposeWith(SubscriptionDisposable);

            // Only the FileAttachmentId from navigation is used; ShowHasFile turns on right away
            // even though Attachment may only be set later by the stream.
            if (Entry.FileAttachmentId.HasValue)
            {
                GetFileAttachment(Entry.FileAttachmentId.Value);
                ShowHasFile = true;
            }
        }

        private void GetFileAttachment(int fileAttachmentId)
        {
            var file = _attachmentQuery.AllAttachments().FirstOrDefault(x => x.Id == fileAttachmentId);

            // If we find the file attachment already in the db, then we don't need to go and fetch that data
            // and we should not be subscribing to the changes since it already exists. We are simply after the first
            // file that might match. If we do not find any file attachments we will query the backend.
            // Then be subscribed and finally request the backend to get the file from the ID.

            if (file == null)
            {
                _attachmentStream.Attachments
                    .Subscribe(async onNext =>
                        {
                            // Emissions without the wanted id leave Attachment unchanged; each
                            // later emission that contains it builds and sets Attachment again.
                            var list = onNext.Where(x => x.Id == fileAttachmentId).ToList();
                            var hasAttachment = list.Any();
                            if (hasAttachment)
                            {
                                file = list.First();
                                // Takes the text after the last dot as the extension, e.g.
                                // "report.final.pdf" gives "pdf"; a name with no dot yields the
                                // whole name.
                                var ext = file.FileName.Split(".").Last();
                                // The factory chosen for that extension converts the stored file
                                // into the AttachmentItem the view binds to.
                                var factory = AttachmentItemFactory.FindFactory(ext);
                                Attachment = factory.GetAttachmentItem(file);
                            }
                        })
                        .DisposeWith(SubscriptionDisposable);

                // Requested only after the subscription above exists, so the fetched file can be
                // picked up from the attachment stream.
                _dispatcher.OnRequest($"fileFetch.{fileAttachmentId}");
            }
            else
            {
                // Same extension-based conversion as in the stream branch, applied to the locally
                // found file.
                var ext = file.FileName.Split(".").Last();
                var factory = AttachmentItemFactory.FindFactory(ext);
                Attachment = factory.GetAttachmentItem(file);
            }
        }

        public static async System.Threading.Tasks.Task ShowDetail(NavigationHelper navigationHelper, DisplayEntry displayEntry)
        {
            // Entries of any type other than Salary are ignored and no navigation happens.
            if (displayEntry.Type != DisplayType.Salary) return;

            // The key must match the one Initialize reads, which casts the value without a null
            // check.
            var parms = new NavigationParameters
            { 
                { "DisplayEntry", displayEntry }
            };

            await navigationHelper.SafeNavigateAsync(nameof(DetailSalaryPage), parms);
        }
    }
}
