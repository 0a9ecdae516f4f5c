/*
 * Shows a page for picking a salary project and hands the choice back to an awaiting caller. The
 * static Lookup stores a navigation helper and a fresh completion source, then navigates here with
 * the salary code, current project id and date range. Initialize reads those values and subscribes
 * to the project stream, filling a name-sorted list headed by a "none" entry. LoadMore and Search
 * replace that subscription to page or filter the list. Selecting an item, going back or leaving
 * the page completes the shared completion source with the selected id, name and number, which
 * resumes Lookup.
 */
using FenraLin.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using System.Windows.Input;
using Xamarin.Forms;
using DynamicData.Binding;
using System.Threading;
using FenraLin.Helpers;
using System.Linq;
using System.Collections.Generic;
using FenraLin.Interfaces;
using FenraLin.Database.Streams;
using FenraLin.Database.Models;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
	public class LookupSalaryProjectPageViewModel : PageViewModelBase
	{
		/// <summary>
		/// Maximum number of recently used projects offered as suggestions.
		/// </summary>
		private const int SuggestedAmount = 5;
		/// <summary>
		/// Page size for the project list, and also the match count that must be exceeded before
		/// suggestions are loaded. For example, 25 matches show suggestions, but exactly 20 do not.
		/// </summary>
		private const int SuggestedAmountStartThreshold = 20;
		
		public event EventHandler ProjectsLoaded;
	
		private bool _showSuggestedItems;
		
		public ObservableCollectionExtended<SalaryProjectViewModel> ItemSource { get; set; } = new ObservableCollectionExtended<SalaryProjectViewModel>();
		
		public ObservableCollectionExtended<SalaryProjectViewModel> SuggestedItems { get; set; } = new ObservableCollectionExtended<SalaryProjectViewModel>();
		
		public bool ShowSuggestedItems
		{
			get => _showSuggestedItems;
			set => SetProperty(ref _showSuggestedItems, value);
		}
		
		public ICommand LoadMoreCommand { get; private set; }
		public ICommand GoBackCommand { get; private set; }
		
		public ICommand SearchCommand => new Command<string>(Search);
		
		/// <summary>
		/// Starts signalled, so the first selection passes; WaitOne(0) then resets it until
		/// WaitAndGoBack sets it again, so taps during the return navigation are dropped.
		/// </summary>
		private readonly AutoResetEvent _signal = new AutoResetEvent(true);
		
		private readonly ProjectStream _projectStream;
		private readonly SalaryEntryStream _salaryEntryStream;
		private readonly ITranslationProvider _translationProvider;
		
		/// <summary>
		/// Number of projects that passed the salary code and date filter in the last InitTypes
		/// run.
		/// </summary>
		private int ProjectAmount { get; set; }
		
		private string SearchString { get; set; }

		private string SalaryCode { get; set; }

		private int ProjectId { get; set; }
		
		private DateTime StartDate { get; set;  }
		private DateTime EndDate { get; set; }
		
		private int TakeAmount { get; set; }
		private int SkipAmount { get; set; }
		
		/// <summary>
		/// Current project stream subscription; InitTypes, LoadMore and Search each dispose it
		/// before subscribing again, so only one callback writes ItemSource.
		/// </summary>
		private IDisposable _disposable;
		private IDisposable _suggestionsSubscription;
		
		public LookupSalaryProjectPageViewModel(ProjectStream projectStream, SalaryEntryStream salaryEntryStream, ITranslationProvider translationProvider, IConnectivity connectivity) : base(connectivity)
		{
			_projectStream = projectStream;
			_salaryEntryStream = salaryEntryStream;
			
			_translationProvider = translationProvider;

			LoadMoreCommand = new Command(LoadMore);
			GoBackCommand = new Command(GoBack);
		}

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
			// The first page takes 20 projects; later pages also move the skip by 20.
			TakeAmount = SuggestedAmountStartThreshold;
			SkipAmount = 0;
			
			SalaryCode = parameters["SalaryCode"].ToString();
			ProjectId = (int) parameters["ProjectId"];
			StartDate = (DateTime) parameters["StartDate"];
			EndDate = (DateTime) parameters["EndDate"];

			InitTypes();
		}
		
		private void InitTypes()
		{
			// Assigning rather than adding keeps a single handler, so calling InitTypes again does
			// not stack suggestion subscriptions.
			ProjectsLoaded = OnProjectsLoaded;

			_disposable?.Dispose();
			_disposable = _projectStream.Projects.Subscribe(modelList =>
			{
				// The "none" entry uses ProjectId -1, the same id DeconstructSelectedType returns
				// when nothing is selected.
				var noneText = _translationProvider.TokenToText("System.None", "Ingen");
				var models = new List<SalaryProjectViewModel>()
				{
					new SalaryProjectViewModel() {ProjectId = -1, ProjectNumber = "NoSelected", Name = noneText}
				};
				// A project must cover the whole requested range: a project running 1 Jan to 31
				// Dec matches a request for 1 Mar to 31 Mar. A null project start or end date
				// makes the lifted comparison false, so that project is excluded.
				var matchingProjects = modelList.Where(x => x.SalaryCodes.Any(y => y.Code == SalaryCode) && x.StartDate?.Date <= StartDate.Date && x.EndDate?.Date >= EndDate.Date).ToList();

				models.AddRange(matchingProjects
					.OrderBy(x => x.Name)
					.Skip(SkipAmount)
					.Take(TakeAmount)
					.Select(x => new SalaryProjectViewModel()
					{
						ProjectId = x.ProjectId,
						ProjectNumber = x.ProjectNumber,
						Name = x.Name,
					}));

				// Loading under suspended notifications replaces the list with one change
				// notification rather than one per item.
				using (ItemSource.SuspendNotifications())
				{
					ItemSource.Load(models);
				}

				IsEmpty = modelList.Any() == false;
				IsBusy = false;

				if (IsEmpty == false) ItemSource.Last().LastOnList = true;
				
				// The current project is searched among all matches, so it becomes SelectedProject
				// even when it falls outside the first page.
				var selectedProject = matchingProjects.FirstOrDefault(x => x.ProjectId == ProjectId);
				if (selectedProject != null)
				{
					var selected = new SalaryProjectViewModel() { ProjectId = selectedProject.ProjectId, ProjectNumber = selectedProject.ProjectNumber, Name = selectedProject.Name };
					SelectedProject = selected;
				}

				var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
				if (selectedItem != null)
				{
					selectedItem.SetSelected(true);
				}
				
				ProjectAmount = matchingProjects.Count;
				if (ProjectAmount > SuggestedAmountStartThreshold)
				{
					ProjectsLoaded?.Invoke(this, null);	
				}
			});
		}
		
		private void OnProjectsLoaded(object sender, EventArgs e)
		{
			// If the code is not numeric, parsedCode stays 0 and only entries with salary type
			// code 0 match.
			int.TryParse(SalaryCode, out int parsedCode);
			_suggestionsSubscription = _salaryEntryStream.SalaryEntries.Subscribe(salary =>
			{
				// Entries are sorted newest first, so DistinctBy keeps each project's latest use
				// before taking up to five projects.
				var models = salary
					.Where(x => x.SalaryType?.Code == parsedCode && x.Project != null)
					.OrderByDescending(x => x.Updated)
					.DistinctBy(x => x.Project.ProjectId)
					.Take(SuggestedAmount)
					.Select(x => new SalaryProjectViewModel() { ProjectId = x.Project.ProjectId, ProjectNumber = x.Project.ProjectNumber, Name = x.Project.Name});

				using (SuggestedItems.SuspendNotifications())
				{
					SuggestedItems.Load(models);
				}
				
				// Suggestions are shown only when at least one recent project was found for this
				// salary code.
				ShowSuggestedItems = SuggestedItems.Count != 0;
				
				var selected = SuggestedItems.FirstOrDefault(i => i.ProjectId == ProjectId);
				if (selected != null)
				{
					selected.SetSelected(true);
				}
			});
		}
		
		public void LoadMore()
		{
			// Stops a second page load from starting while one is running.
			if (IsBusy)
			{
				return;
			}
			
			IsBusy = true;
			// Each call moves on one page: the first call takes matches 21–40, the next 41–60.
			SkipAmount += SuggestedAmountStartThreshold;
			
			_disposable?.Dispose();
			_disposable = _projectStream.Projects.Subscribe(modelList =>
			{
				IsBusy = true;
				var models = new List<SalaryProjectViewModel>();
				// The search text is applied here as well, so paging continues the filtered list
				// when a search is active.
				models.AddRange(modelList.Where(x => x.SalaryCodes.Any(y => y.Code == SalaryCode) && x.StartDate?.Date <= StartDate.Date && x.EndDate?.Date >= EndDate.Date 
				                                                            && (string.IsNullOrEmpty(SearchString) || x.Name.Contains(SearchString, StringComparison.OrdinalIgnoreCase)))
					.OrderBy(x => x.Name)
					.Skip(SkipAmount)
					.Take(TakeAmount)
					.Select(x => new SalaryProjectViewModel()
					{
						ProjectId = x.ProjectId,
						ProjectNumber = x.ProjectNumber,
						Name = x.Name,
					}));

				// Only projects not already listed are appended, so repeated stream emissions do
				// not duplicate rows.
				ItemSource.AddRange(models.Where(m => ItemSource.All(i => i.ProjectId != m.ProjectId)).ToList());

				var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
				if (selectedItem != null)
				{
					selectedItem.SetSelected(true);
					SelectedProject = selectedItem;
				}
				
				IsEmpty = modelList.Any() == false;
				IsBusy = false;
			});
			
			IsBusy = false;
		}

		private void Search(string query)
		{
			// Clearing the search resets paging and rebuilds the first page, including the "none"
			// entry, through InitTypes.
			if (string.IsNullOrEmpty(query))
			{
				SearchString = string.Empty;
				SkipAmount = 0;
				InitTypes();
				return;
			}
			
			// The query is stored before the busy check, so a later LoadMore still filters by it.
			SearchString = query;
			
			if (IsBusy)
			{
				return;
			}
			
			IsBusy = true;
			SkipAmount = 0;
			
			_disposable?.Dispose();
			_disposable = _projectStream.Projects.Subscribe(modelList =>
			{
				IsBusy = true;
				var models = new List<SalaryProjectViewModel>();
				// Search results always start from the first page and omit the "none" entry.
				models.AddRange(modelList.Where(x => x.SalaryCodes.Any(y => y.Code == SalaryCode) && x.StartDate?.Date <= StartDate.Date && x.EndDate?.Date >= EndDate.Date 
				                                                                                && x.Name.Contains(query, StringComparison.OrdinalIgnoreCase))
					.OrderBy(x => x.Name)
					.Take(TakeAmount)
					.Select(x => new SalaryProjectViewModel()
					{
						ProjectId = x.ProjectId,
						ProjectNumber = x.ProjectNumber,
						Name = x.Name,
					}));

				ItemSource.Clear();
				ItemSource.Load(models);

				var selectedItem = ItemSource.FirstOrDefault(i => i.ProjectId == ProjectId);
				if (selectedItem != null)
				{
					selectedItem.SetSelected(true);
					SelectedProject = selectedItem;
				}
				
				IsEmpty = modelList.Any() == false;
				IsBusy = false;
			});
			
			IsBusy = false;
		}

		private async void GoBack()
		{
			// Completes the caller's await with the current selection before the page is popped.
			_tcs?.TrySetResult(DeconstructSelectedType);
			await _navigationHelper.GoBackAsync();
		}
		
		public override void OnNavigatedFrom(INavigationParameters parameters)
		{
			// Leaving the page by other means still resumes Lookup; TrySetResult is not repeated
			// if a selection already completed it.
			if (!_tcs.Task.IsCompleted)
				_tcs?.TrySetResult(DeconstructSelectedType);
		}

		protected override bool OnIsSelectedCommand(ViewModelBase viewModelBase)
		{
			//Debouncer
			if (!_signal.WaitOne(0))
			{
				return true;
			}
			
			// The previous choice is cleared first so only one row shows as selected.
			SelectedProject?.SetSelected(false);
			SelectedProject = (SalaryProjectViewModel) viewModelBase;
			SelectedProject?.SetSelected(true);
			WaitAndGoBack();
			return true;
		}
		
		/// <summary>
		/// Without a selection the result is (-1, null, null).
		/// </summary>
		private (int Id, string Name, string ProjectNumber) DeconstructSelectedType => (SelectedProject?.ProjectId ?? -1, SelectedProject?.Name, SelectedProject?.ProjectNumber);
		
		private SalaryProjectViewModel _selectedProject;
		// ReSharper disable once MemberCanBePrivate.Global
		public SalaryProjectViewModel SelectedProject
		{
			get => _selectedProject;
			set => SetProperty(ref _selectedProject, value);
		}
		
		/// <summary>
		/// Static so that Lookup and the page instance created by navigation share one pending
		/// result; only one lookup can be pending at a time.
		/// </summary>
		private static TaskCompletionSource<(int Id, string Name, string ProjectNumber)> _tcs;
		private static NavigationHelper _navigationHelper;
		
		public static async Task<(int, string, string)> Lookup(NavigationHelper navigationHelper, int salaryCode, int projectId, DateTime startDate, DateTime endDate)
		{
			_navigationHelper = navigationHelper;
			// A newer lookup releases any earlier caller still waiting, with the default result
			// (0, null, null).
			_tcs?.TrySetResult(default);
			_tcs = new TaskCompletionSource<(int Id, string Name, string ProjectNumber)>();
			
			var parms = new NavigationParameters
			{
				{ "SalaryCode", salaryCode },
				{ "ProjectId", projectId },
				{ "StartDate", startDate },
				{ "EndDate", endDate },
			};
			
			await navigationHelper.SafeNavigateAsync("LookupSalaryProjectPage", parms, true, true);
			
			// Resumes only when the page completes the source, through selection, GoBack or
			// OnNavigatedFrom.
			return await _tcs.Task;
		}

		public class SalaryProjectViewModel : ViewModelBase
		{
			public int ProjectId { get; set; }
			public string ProjectNumber { get; set; }
			public string Name { get; set; }

			/// <summary>
			/// Set on the final row after InitTypes loads the list.
			/// </summary>
			public bool LastOnList { get; set; }
		}
		
		private async void WaitAndGoBack()
		{
			_tcs?.TrySetResult(DeconstructSelectedType);
			
			await _navigationHelper.GoBackAsync();
			
			// Re-arms selection only after the back navigation has finished; the helper is then
			// cleared until the next Lookup supplies one.
			_signal.Set();
			_navigationHelper = null;
		}
	}
}
