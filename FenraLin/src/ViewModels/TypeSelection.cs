/*
 * Provides a modal list for picking one type from a data stream, with TypeSelection as the list
 * item carrying a name and a code. The generic view model subscribes to the stream's display types
 * in its constructor, sorts them by name into ItemSource and marks a preselected name when one
 * matches. Create navigates to the picker and stores a static callback; choosing an item, or going
 * back when no close button shows, hands the chosen TypeSelection to that callback.
 */
using FenraLin.Database;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Realms;
using DynamicData.Binding;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class TypeSelection : ViewModelBase
    {
        public string Name { get; set; }
        public int TypeCode { get; set; }
    }

    public class TypeSelectionPageViewModel<T, TQuery> : PageViewModelBase
        where T : RealmObject, ITypeSelection
        where TQuery : BaseData<T>
    {
        #region Fields

        readonly NavigationHelper _navigationHelper;
        readonly Stream<T, TQuery> _stream;
        /// <summary>
        /// Static, so it is shared by every instance of the same closed generic type; Create sets
        /// it after its navigation call returns, replacing any earlier callback.
        /// </summary>
        static Func<TypeSelection, Task> OnSelectedAction;


        IDisposable _disposable;

        ITranslationProvider _translationProvider;
        #endregion

        #region Properties
        public ICommand CancelCommand { get; private set; }
        int selectedIndex { get; set; }
        TypeSelection SelectedType { get; set; }

        bool _hasCloseButton;
        public bool HasCloseButton
        {
            get => _hasCloseButton;
            set => SetProperty(ref _hasCloseButton, value);
        }

        private bool isSelected = false;
        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        private string _title = string.Empty;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ObservableCollectionExtended<TypeSelection> ItemSource { get; set; } = new ObservableCollectionExtended<TypeSelection>();

        #endregion
        public TypeSelectionPageViewModel(Stream<T, TQuery> stream, ITranslationProvider translationProvider, NavigationHelper navigationHelper, IConnectivity connectivity) : base(connectivity)
        {
            _stream = stream;
            _translationProvider = translationProvider;

            // preselectedType is still empty here, since field initializers run before the
            // constructor body, so this subscription preselects an item only if its name is empty.
            InitTypes(preselectedType);
            Title = _translationProvider.TokenToText("Typeselection.Title", "Vælg type");

            CancelCommand = new DelegateCommand(OnBack);
            _navigationHelper = navigationHelper;
        }

        string preselectedType = "";

        public static async Task Create(NavigationHelper navigationHelper, Func<TypeSelection, Task> OnSelected)
        {
            NavigationParameters parms = new NavigationParameters();

            await navigationHelper.SafeNavigateAsync("SalarySelectionPage", parms, useModalNavigation: true);
            OnSelectedAction = OnSelected;
        }

        /// <summary>
        /// Stores the tapped item as SelectedType (null if it is not a TypeSelection), starts the
        /// callback without awaiting it and reports the tap as handled.
        /// </summary>
        protected override bool OnIsSelectedCommand(ViewModelBase viewModelBase)
        {
            SelectedType = viewModelBase as TypeSelection;
            OnSelectedType();

            return true;
        }

        private async void OnSelectedType()
        {
            await OnSelectedAction(SelectedType);
        }

        /// <summary>
        /// With a close button the whole stack goes back to root; without one, backing out confirms
        /// the current SelectedType, which is null if the preselected name matched no item.
        /// </summary>
        private async void OnBack()
        {
            if (HasCloseButton)
            {
                await _navigationHelper.GoBackToRootAsync();
            } 
            else
            {
                await OnSelectedAction(SelectedType);
            }
        }

        void OnHandleIsSelected(ViewModelBase viewModelBase)
        {
            if (!OnIsSelectedCommand(viewModelBase))
                IsSelected = !IsSelected;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            string PARAM_SELECTEDTYPENAME = "SelectedTypeName";

            HasCloseButton = true;

            // When SelectedTypeName is passed, the matching item becomes the only selected one,
            // and the close button is hidden even if no item matches.
            if (parameters.ContainsKey(PARAM_SELECTEDTYPENAME))
            {
                preselectedType = parameters[PARAM_SELECTEDTYPENAME] as string;
                // Searches only items already loaded; if the stream has not emitted yet, nothing
                // is found here.
                SelectedType = ItemSource.FirstOrDefault(i => i.Name == preselectedType);

                if (SelectedType != null) // Type found in list
                {
                    ItemSource.Foreach(selection => selection.SetSelected(false));

                    SelectedType.IsSelected = true;
                    IsSelected = true;
                }
                HasCloseButton = false;
            }
            base.OnNavigatedTo(parameters);
        }

        #region Init Method

        public void InitTypes(string preSelectedType)
        {
            // Each emission replaces ItemSource with new TypeSelection objects sorted by name and
            // re-applies the preselection by exact name.
            _disposable = _stream.DisplayTypes.Subscribe(modelList =>
            {
                var source = modelList.OrderBy(x => x.Name).Select(x => new TypeSelection() { Name = x.Name, TypeCode = x.Code });

                using (ItemSource.SuspendNotifications())
                {
                    ItemSource.Load(source);
                }
                IsEmpty = !modelList.Any();
                IsBusy = false;

                var type = ItemSource.FirstOrDefault(i => i.Name == preSelectedType);
                if (type != null)
                {
                    type.SetSelected(true);
                    SelectedType = type;
                }
            });
        }

        #endregion

        public override Task InitializeAsync(INavigationParameters parameters)
        {
            return base.InitializeAsync(parameters);
        }

    }
}
