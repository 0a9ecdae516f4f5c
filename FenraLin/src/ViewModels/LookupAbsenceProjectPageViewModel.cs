/*
 * Lets the user pick a project for an absence in a modal page and hands the choice back to an
 * awaiting caller. The static Lookup creates a shared TaskCompletionSource, navigates with the
 * absence code, current project, date range and group, and then awaits it. Initialize reads those
 * parameters, and InitTypes subscribes to the project stream to build the first page of projects
 * that accept the code and cover the dates, headed by a "none" row. When more than 20 projects
 * match, OnProjectsLoaded also subscribes to the group's entry stream to list up to five recently
 * used projects. LoadMore appends further pages, Search swaps in name matches, and tapping a row
 * or leaving the page completes the task with the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Streams;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.ViewModels.Base;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    /// <summary>
    /// Keeps one pending result at a time through the static _tcs and _navigationHelper, so a new
    /// Lookup call settles any earlier one.
    /// </summary>
    public class LookupAbsenceProjectPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Maximum number of recently used projects shown as suggestions.
        /// </summary>
        private const int SuggestedAmount = 5;
        /// <summary>
        /// Serves both as the page size of the project list and as the count of matching projects
        /// that must be exceeded before suggestions load: 21 matches turn them on, 20 do not.
        /// </summary>
        private const int SuggestedAmountStartThreshold = 20;

        private int ProjectAmount { get; set; }
        /// <summary>
        /// Kept so LoadMore pages through the same name filter as the last non-empty search; empty
        /// means no filter.
        /// </summary>
        private string SearchString { get; set; }

        private bool _showSuggestedItems;
        public bool ShowSuggestedItems
        {
            get => _showSuggestedItems;
            set => SetProperty(ref _showSuggestedItems, value);
        }

        /// <summary>
        /// Absence code as text, compared with the codes on each project; OnProjectsLoaded parses
        /// it back to an int to match entries.
        /// </summary>
        private string AbsenceCode { get; set; }
        /// <summary>
        /// Project the caller had chosen, used to pre-select a row; -1 matches the "none" row.
        /// </summary>
        private int ProjectId { get; set; }
        private DateTime StartDate { get; set; }
        private DateTime EndDate { get; set; }
        private AbsenceGroup Group { get; set; }

        private readonly ProjectStream _projectStream;
        private readonly SickLeaveEntryStream _sickLeaveEntryStream;
        private readonly VacationEntryStream _vacationEntryStream;
        private readonly CompanyAbsenceEntryStream _companyAbsenceEntryStream;

        private readonly ITranslationProvider _translationProvider;

        public event EventHandler ProjectsLoaded;

        /// <summary>
        /// Current project-stream subscription; InitTypes, LoadMore and Search each dispose it
        /// before subscribing again, so earlier list callbacks stop.
        /// </summary>
        private IDisposable _disposable;
        /// <summary>
        /// Subscription to the group's entry stream that feeds SuggestedItems.
        /// </summary>
        private IDisposable _suggestionsSubscription;

        public DynamicData.Binding.ObservableCollectionExtended<AbsenceProjectViewModel> ItemSource { get; set; } =
            new DynamicData.Binding.ObservableCollectionExtended<AbsenceProjectViewModel>();

        public DynamicData.Binding.ObservableCollectionExtended<AbsenceProjectViewModel
        > SuggestedItems { get; set; } =
            new DynamicData.Binding.ObservableCollectionExtended<AbsenceProjectViewModel>();

        /// <summary>
        /// Page size, set to 20 in Initialize; SkipAmount is the offset of the last loaded page.
        /// </summary>
        private int TakeAmount { get; set; }
        private int SkipAmount { get; set; }
        public ICommand LoadMoreCommand { get; private set; }
        public ICommand SearchCommand => new Command<string>(Search);

        public LookupAbsenceProjectPageViewModel(
            ProjectStream projectStream,
            SickLeaveEntryStream sickLeaveEntryStream,
            VacationEntryStream vacationEntryStream,
            CompanyAbsenceEntryStream companyAbsenceEntryStream,
            ITranslationProvider translationProvider,
            IConnectivity connectivity)
            : base(connectivity)
        {
            _projectStream = projectStream;
            _sickLeaveEntryStream = sickLeaveEntryStream;
            _vacationEntryStream = vacationEntryStream;
            _companyAbsenceEntryStream = companyAbsenceEntryStream;
            _translationProvider = translationProvider;

            LoadMoreCommand = new Command(LoadMore);
        }

        /// <summary>
        /// Releases both stream subscriptions so their callbacks stop updating this view model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _disposable?.Dispose();
                _suggestionsSubscription?.Dispose();
            }

            base.Dispose(disposing);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            TakeAmount = SuggestedAmountStartThreshold;
            SkipAmount = 0;

            // AbsenceCode arrives as an int from Lookup and is stored as text; each key must be
            // present and of the cast type, or this method throws.
            AbsenceCode = parameters[nameof(AbsenceCode)].ToString();
            ProjectId = (int) parameters[nameof(ProjectId)];
            StartDate = (DateTime) parameters[nameof(StartDate)];
            EndDate = (DateTime) parameters[nameof(EndDate)];
            Group = (AbsenceGroup) parameters[nameof(Group)];

            InitTypes();
        }

        private void InitTypes()
        {
            // Assignment rather than +=, so repeated calls leave exactly one handler.
            ProjectsLoaded = OnProjectsLoaded;

            _disposable?.Dispose();
            _disposable = _projectStream.Projects.Subscribe(modelList =>
            {
                // Label of the "none" row, with the given fallback text when the token has no
                // translation.
                var nullValue = _translationProvider.TokenToText("System.None", "Ingen");
                var tempList = new List<AbsenceProjectViewModel>
                {
                    new AbsenceProjectViewModel
                    {
                        // -1 marks "no project"; DeconstructSelectedType also returns -1 when
                        // nothing is selected.
                        ProjectId = -1,
                        ProjectNumber = "NoSelected",
                        Name = nullValue
                    }
                };
                // Keeps projects that accept the absence code and whose dates span the whole
                // absence: a project from 1 Jan to 31 Dec passes for 5–7 Mar but not for 30 Dec–2
                // Jan. A project with no start or end date fails, because the lifted comparison is
                // false.
                var modelListReduced = modelList
                    .Where(x => x.AbsenceCodes.Any(y => y.Code == AbsenceCode) &&
                                x.StartDate?.Date <= StartDate.Date &&
                                x.EndDate?.Date >= EndDate.Date)
                    .ToList();

                // Sorted by name and paged after the "none" row, so that row does not count toward
                // the page of 20.
                tempList.AddRange(modelListReduced
                    .OrderBy(x => x.Name)
                    .Skip(SkipAmount)
                    .Take(TakeAmount)
                    .Select(x => new AbsenceProjectViewModel
                        {ProjectId = x.ProjectId, ProjectNumber = x.ProjectNumber, Name = x.Name}));

                // Load replaces the contents; suspending notifications lets the bound list refresh
                // once instead of once per item.
                using (ItemSource.SuspendNotifications())
                {
                    ItemSource.Load(tempList);
                }

                // Based on the unfiltered stream list, so IsEmpty is false whenever the stream has
                // any project, even if none passes the filter.
                IsEmpty = !modelList.Any();
                IsBusy = false;

                // ItemSource always holds at least the "none" row here, so Last() has an element.
                if (!IsEmpty)
                    ItemSource.Last().LastOnList = true;

                // Searched in the full filtered list, not just the loaded page, so a choice beyond
                // the first 20 still sets SelectedProject; that instance is separate from any row
                // in ItemSource.
                var listItem = modelListReduced.FirstOrDefault(x => x.ProjectId == ProjectId);

                if (listItem != null)
                {
                    var typeViewModel = new AbsenceProjectViewModel
                    {
                        ProjectId = listItem.ProjectId, ProjectNumber = listItem.ProjectNumber, Name = listItem.Name
                    };
                    SelectedProject = typeViewModel;
                }

                // Highlights the matching row if it is on the loaded page, including the "none"
                // row when ProjectId is -1.
                var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
                if (selectedItem != null)
                {
                    selectedItem.SetSelected(true);
                }

                ProjectAmount = modelListReduced.Count;
                // Suggestions are loaded only for long lists, with 21 or more matches.
                if (ProjectAmount > SuggestedAmountStartThreshold)
                {
                    ProjectsLoaded?.Invoke(this, null);
                }
            });
        }

        /// <summary>
        /// Picks the entry stream by Group and, on each emission, rebuilds SuggestedItems from
        /// entries that have the same absence code and name a project. Groups other than the three
        /// handled get no suggestions.
        /// </summary>
        private void OnProjectsLoaded(object sender, EventArgs e)
        {
            var parsedCode = 0;
            // A code that is not numeric leaves parsedCode at 0, and only entries with code 0 then
            // match.
            int.TryParse(AbsenceCode, out parsedCode);

            switch (Group)
            {
                case AbsenceGroup.Vacation:
                    _suggestionsSubscription = _vacationEntryStream.VacationEntries.Subscribe(vacation =>
                    {
                        var entriesWithProject = vacation.Where(x => x.AbsenceType?.AbsenceCode == parsedCode && x.Project != null);
                        // Entries are ordered newest Updated first before deduplication by project
                        // id. With A updated 3 Mar, B on 1 Mar and A again on 28 Feb, the
                        // suggestions read A, B, and at most five are kept.
                        var viewmodelitems = entriesWithProject.OrderByDescending(x => x.Updated).DistinctBy(x => x.Project.ProjectId)
                            .Take(SuggestedAmount).Select(x => new AbsenceProjectViewModel
                                {ProjectId = x.Project.ProjectId, ProjectNumber = x.Project.ProjectNumber, Name = x.Project.Name});
                        using (SuggestedItems.SuspendNotifications())
                        {
                            SuggestedItems.Load(viewmodelitems);
                        }
                        // Hides the suggestion section when no recent entry qualified.
                        ShowSuggestedItems = SuggestedItems.Count != 0;

                        // A suggested row for the current project becomes SelectedProject,
                        // replacing the instance set from the project list.
                        var selectedItem =
                            SuggestedItems.FirstOrDefault(i => i.ProjectId == ProjectId);
                        if (selectedItem != null)
                        {
                            selectedItem.SetSelected(true);
                            SelectedProject = selectedItem;
                        }
                    });
                    break;
                // Same steps as for vacation, fed by sick leave entries.
                case AbsenceGroup.SickLeave:
                    _suggestionsSubscription = _sickLeaveEntryStream.SickLeaveEntries.Subscribe(sickLeave =>
                    {
                        var entriesWithProject = sickLeave.Where(x => x.AbsenceType?.AbsenceCode == parsedCode && x.Project != null);
                        var viewmodelitems = entriesWithProject.OrderByDescending(x => x.Updated).DistinctBy(x => x.Project.ProjectId)
                            .Take(SuggestedAmount).Select(x => new AbsenceProjectViewModel
                                {ProjectId = x.Project.ProjectId, ProjectNumber = x.Project.ProjectNumber, Name = x.Project.Name});
                        using (SuggestedItems.SuspendNotifications())
                        {
                            SuggestedItems.Load(viewmodelitems);
                        }
                        ShowSuggestedItems = SuggestedItems.Count != 0;

                        var selectedItem =
                            SuggestedItems.FirstOrDefault(i => i.ProjectId == ProjectId);
                        if (selectedItem != null)
                        {
                            selectedItem.SetSelected(true);
                            SelectedProject = selectedItem;
                        }
                    });
                    break;
                // Same steps again, fed by company absence entries.
                case AbsenceGroup.CompanyAbsence:
                    _suggestionsSubscription = _companyAbsenceEntryStream.CompanyAbsenceEntry.Subscribe(companyAbsence =>
                    {
                        var entriesWithProject = companyAbsence.Where(x => x.AbsenceType?.AbsenceCode == parsedCode && x.Project != null);
                        var viewmodelitems = entriesWithProject.OrderByDescending(x => x.Updated).DistinctBy(x => x.Project.ProjectId)
                            .Take(SuggestedAmount).Select(x => new AbsenceProjectViewModel
                                {ProjectId = x.Project.ProjectId, ProjectNumber = x.Project.ProjectNumber, Name = x.Project.Name});
                        using (SuggestedItems.SuspendNotifications())
                        {
                            SuggestedItems.Load(viewmodelitems);
                        }
                        ShowSuggestedItems = SuggestedItems.Count != 0;

                        var selectedItem =
                            SuggestedItems.FirstOrDefault(i => i.ProjectId == ProjectId);
                        if (selectedItem != null)
                        {
                            selectedItem.SetSelected(true);
                            SelectedProject = selectedItem;
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Appends the next page of matching projects, still applying SearchString; the "none" row
        /// is not added again.
        /// </summary>
        public void LoadMore()
        {
            // Returns early while another load has IsBusy set.
            if (IsBusy)
                return;

            IsBusy = true;

            _disposable?.Dispose();
            _disposable = _projectStream.Projects.Subscribe(modelList =>
            {
                IsBusy = true;
                // Runs on every emission of the stream. After the first page (skip 0), one call
                // moves to skip 20 and adds projects 21–40 of the sorted, filtered list.
                SkipAmount += SuggestedAmountStartThreshold;

                var tempList = new List<AbsenceProjectViewModel>();
                tempList.AddRange(modelList
                    .Where(x => x.AbsenceCodes.Any(y => y.Code == AbsenceCode) &&
                                x.StartDate?.Date <= StartDate.Date &&
                                x.EndDate?.Date >= EndDate.Date && (string.IsNullOrEmpty(SearchString) ||
                                                                    x.Name.Contains(SearchString,
                                                                        StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(x => x.Name)
                    .Skip(SkipAmount)
                    .Take(TakeAmount)
                    .Select(x => new AbsenceProjectViewModel
                        {ProjectId = x.ProjectId, ProjectNumber = x.ProjectNumber, Name = x.Name}));

                // AddRange appends, keeping earlier pages in place.
                ItemSource.AddRange(tempList);

                var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
                if (selectedItem != null)
                {
                    selectedItem.SetSelected(true);
                    SelectedProject = selectedItem;
                }

                IsEmpty = !modelList.Any();
                IsBusy = false;
            });

            // Cleared right after subscribing, whether or not the callback has run yet.
            IsBusy = false;
        }

        /// <summary>
        /// An empty query restores the first page with the "none" row through InitTypes. Otherwise
        /// the list is replaced with up to 20 projects whose names contain the query.
        /// </summary>
        private void Search(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                SearchString = string.Empty;
                SkipAmount = 0;
                InitTypes();
            }
            else
            {
                SearchString = query;
                // Reset before the busy check, so the reset holds even when this call returns
                // early.
                SkipAmount = 0;

                if (IsBusy) return;

                IsBusy = true;

                _disposable?.Dispose();
                _disposable = _projectStream.Projects.Subscribe(modelList =>
                {
                    IsBusy = true;

                    var tempList = new List<AbsenceProjectViewModel>();
                    // Case-insensitive substring match, so "proj" finds "Project Alpha"; no Skip
                    // is applied and no "none" row is added.
                    tempList.AddRange(modelList
                        .Where(x => x.AbsenceCodes.Any(y => y.Code == AbsenceCode) &&
                                    x.StartDate?.Date <= StartDate.Date &&
                                    x.EndDate?.Date >= EndDate.Date && (x.Name.Contains(query,
                                                                           StringComparison.OrdinalIgnoreCase)))
                        .OrderBy(x => x.Name)
                        .Take(TakeAmount)
                        .Select(x => new AbsenceProjectViewModel
                            {ProjectId = x.ProjectId, ProjectNumber = x.ProjectNumber, Name = x.Name}));

                    // Clear then Load replaces the list with the search results.
                    ItemSource.Clear();

                    ItemSource.Load(tempList);

                    var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
                    if (selectedItem != null)
                    {
                        selectedItem.SetSelected(true);
                        SelectedProject = selectedItem;
                    }

                    IsEmpty = !modelList.Any();
                    IsBusy = false;
                });

                IsBusy = false;
            }
        }

        /// <summary>
        /// Leaving the page without a tap still completes the caller's task with whatever
        /// SelectedProject holds, or -1 when nothing is selected. An already completed task is left
        /// as is.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
           if (!_tcs.Task.IsCompleted) _tcs?.TrySetResult(DeconstructSelectedType);
        }

        /// <summary>
        /// Starts signalled so the first tap is handled; WaitOne(0) resets it, and DismissModal
        /// sets it again when done.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);
        protected override bool OnIsSelectedCommand(ViewModelBase viewModelBase)
        {
            // A tap during a dismissal is accepted but ignored, so a double tap cannot complete
            // the task or navigate twice.
            if (!_signal.WaitOne(0)) return true;

            // Clears the highlight on the previous choice before marking the tapped row.
            SelectedProject?.SetSelected(false);
            SelectedProject = (AbsenceProjectViewModel) viewModelBase;
            SelectedProject?.SetSelected(true);
            DismissModal();
            return true;
        }

        /// <summary>
        /// Result for the caller: id -1 with a null name and number when nothing is selected.
        /// </summary>
        private (int ProjectId, string ProjectName, string ProjectNumber) DeconstructSelectedType => (SelectedProject?.ProjectId ?? -1, SelectedProject?.Name, SelectedProject?.ProjectNumber);

        private AbsenceProjectViewModel _selectedProject;
        public AbsenceProjectViewModel SelectedProject { get => _selectedProject; set => SetProperty(ref _selectedProject, value); }

        #region modal

        /// <summary>
        /// Static, so the page instance created by navigation completes the task that the static
        /// Lookup awaits.
        /// </summary>
        private static TaskCompletionSource<(int ProjectId, string ProjectName, string ProjectNumber)> _tcs;
        private static NavigationHelper _navigationHelper;

        public static async Task<(int ProjectId, string ProjectName, string ProjectNumber)> Lookup(
            NavigationHelper navigationHelper, int absenceCode, int projectId, DateTime startDate, DateTime endDate,
            AbsenceGroup group)
        {
            _navigationHelper = navigationHelper;
            // Settles any earlier pending lookup with (0, null, null) so its caller does not wait
            // forever.
            _tcs?.TrySetResult((default, default, default));
            _tcs = new TaskCompletionSource<(int ProjectId, string ProjectName, string ProjectNumber)>();


            var parms = new NavigationParameters
            {
                {nameof(AbsenceCode), absenceCode},
                {nameof(ProjectId), projectId},
                {nameof(StartDate), startDate},
                {nameof(EndDate), endDate},
                {nameof(Group), group},
            };

            // Parameter keys are the property names that Initialize reads back.
            await _navigationHelper.SafeNavigateAsync("LookupAbsenceProjectPage", parms);

            // Resumes when a row is tapped or the page is left.
            return await _tcs.Task;
        }

        /// <summary>
        /// Completes _tcs before navigating back, so the caller gets the result even if GoBackAsync
        /// throws.
        /// </summary>
        private async void DismissModal()
        {
            try
            {
                _tcs?.TrySetResult(DeconstructSelectedType);
                await _navigationHelper.GoBackAsync();
                _navigationHelper = null;
            }
            finally
            {
                // Re-arms the tap guard even when navigation fails.
                _signal.Set();
            }
        }

        #endregion

        /// <summary>
        /// One row in the project or suggestion lists; ProjectId -1 is the "none" row.
        /// </summary>
        public class AbsenceProjectViewModel : ViewModelBase
        {
            public int ProjectId { get; set; }
            public string ProjectNumber { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Only InitTypes sets this, on the final row of the first page.
            /// </summary>
            public bool LastOnList { get; set; }
        }
    }
}
