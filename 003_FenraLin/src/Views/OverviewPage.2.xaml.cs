using FenraLin.Behaviors;
using FenraLin.Extensions;
using FenraLin.UserControls;
using FenraLin.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms.Xaml;
using Syncfusion.SfCalendar.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace FenraLin.Views
{
    public partial class OverviewPage : UserControls.StyledPage, INavigationAware
    {
        /// <summary>
        /// Builds the page in code. Overview is set to this page first, and StyleId stays as given
        /// unless null.
        /// </summary>
        private void InitializeComponent()
        {
            Overview = this;
            if (StyleId == null)
                StyleId = "Overview";

            Title = Localize("Overview.Title", "Overblik");
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, true);

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

            var scrollView = new ScrollView();
            var content = new StackLayout();

            // Offline warning
            var offlineCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = new Thickness(10, 30, 10, 0),
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(10)
            };
            offlineCard.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsOnline", converter: GetResource<IValueConverter>("InvertBoolConverter")));
            offlineCard.Border = new Xamarin.Forms.PancakeView.Border
            {
                Thickness = 1,
                Color = GetResource<Color>("orange-70")
            };
            offlineCard.Shadow = new Xamarin.Forms.PancakeView.DropShadow
            {
                BlurRadius = 3f,
                Color = GetResource<Color>("orange-70")
            };

            var offlineGrid = new Grid
            {
                Padding = new Thickness(15, 30, 30, 30),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 45 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 6
            };

            var warningIconLayout = new StackLayout();
            Grid.SetRowSpan(warningIconLayout, 2);
            var warningIcon = new Image
            {
                Margin = new Thickness(0, 2, 0, 0),
                HeightRequest = 24,
                Source = "warning",
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            warningIconLayout.Children.Add(warningIcon);
            offlineGrid.Children.Add(warningIconLayout);

            var offlineWarningLabel = new ExtLabel
            {
                LineHeight = 1.2
            };
            Grid.SetColumn(offlineWarningLabel, 1);
            offlineWarningLabel.Text = Localize("System.OfflineWarning", "Du ser ud til at være offline, derfor kan dine oplysninger være forældede.");
            offlineWarningLabel.TextColor = GetResource<Color>("SecondaryTextColor");
            offlineGrid.Children.Add(offlineWarningLabel);

            var lastUpdatedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4
            };
            Grid.SetRow(lastUpdatedLayout, 1);
            Grid.SetColumn(lastUpdatedLayout, 1);

            var lastUpdatedCaption = new ExtLabel();
            lastUpdatedCaption.SetBinding(Label.TextProperty, new Binding("LastOnlineAt", stringFormat: "Sidst opdateret:"));
            lastUpdatedCaption.TextColor = GetResource<Color>("SecondaryTextColor");
            lastUpdatedCaption.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXS);
            lastUpdatedLayout.Children.Add(lastUpdatedCaption);

            var lastUpdatedLabel = new ExtLabel();
            lastUpdatedLabel.SetBinding(Label.TextProperty,
                new Binding("LastOnlineAt", converter: GetResource<IValueConverter>("DateToTextConverter")));
            lastUpdatedLabel.TextColor = GetResource<Color>("SecondaryTextColor");
            lastUpdatedLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXS);
            lastUpdatedLayout.Children.Add(lastUpdatedLabel);

            offlineGrid.Children.Add(lastUpdatedLayout);
            offlineCard.Content = offlineGrid;
            content.Children.Add(offlineCard);

            // Failed registrations
            var failedRegistrationsCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = new Thickness(10, 30, 10, 0),
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(10)
            };
            failedRegistrationsCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasFailedRegistrations"));
            failedRegistrationsCard.Border = new Xamarin.Forms.PancakeView.Border
            {
                Thickness = 1,
                Color = GetResource<Color>("red-70")
            };
            failedRegistrationsCard.Shadow = new Xamarin.Forms.PancakeView.DropShadow
            {
                BlurRadius = 3f,
                Color = GetResource<Color>("red-70")
            };

            var failedRegistrationsList = new CollectionView
            {
                Margin = new Thickness(0, 15, 0, 0),
                HeightRequest = 60
            };
            failedRegistrationsList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("FailedRegistrationsHack"));
            failedRegistrationsList.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("ItemSelected"));
            failedRegistrationsList.SelectionMode = Xamarin.Forms.SelectionMode.Single;
            failedRegistrationsList.VerticalScrollBarVisibility = ScrollBarVisibility.Always;
            failedRegistrationsList.Behaviors.Add(new SelectionModeNoneBehavior());
            failedRegistrationsList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 6,
                SnapPointsAlignment = SnapPointsAlignment.Start,
                SnapPointsType = SnapPointsType.MandatorySingle
            };

            var failedRegistrationTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)failedRegistrationTemplate).LoadTemplate = new am
            {
                parentValues = new object[] { failedRegistrationTemplate, failedRegistrationsList, failedRegistrationsCard, content, scrollView, refreshView, this },
                root = this
            }.LoadDataTemplate;
            failedRegistrationsList.ItemTemplate = failedRegistrationTemplate;

            failedRegistrationsCard.Content = failedRegistrationsList;
            content.Children.Add(failedRegistrationsCard);

            // Illustration
            var illustration = new Image
            {
                Margin = new Thickness(0, 10, 0, -158),
                AutomationId = "overview_illustration",
                Source = "overview_illustration"
            };
            content.Children.Add(illustration);

            // Real-time balances
            var balancesCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = new Thickness(10, 30, 10, 15),
                Padding = new Thickness(0, 0),
                AutomationId = "overview_rts",
                BackgroundColor = Color.White
            };
            balancesCard.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsEmpty", converter: GetResource<IValueConverter>("InvertBoolConverter")));
            balancesCard.Shadow = GetResource<Xamarin.Forms.PancakeView.DropShadow>("DropShadow");
            balancesCard.Style = GetResource<Style>("DefaultPancake");
            balancesCard.VerticalOptions = LayoutOptions.End;

            var balancesLayout = new StackLayout();
            balancesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("RealTimeBalances"));
            balancesLayout.Spacing = 0;

            var balanceTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)balanceTemplate).LoadTemplate = new an
            {
                parentValues = new object[] { balanceTemplate, balancesLayout, balancesCard, content, scrollView, refreshView, this },
                root = this
            }.LoadDataTemplate;
            BindableLayout.SetItemTemplate(balancesLayout, balanceTemplate);

            balancesCard.Content = balancesLayout;
            content.Children.Add(balancesCard);

            // Loading
            var loadingCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = new Thickness(10, 30, 10, 15),
                Padding = new Thickness(0, 10),
                BackgroundColor = Color.White
            };
            loadingCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEmpty"));
            loadingCard.Shadow = GetResource<Xamarin.Forms.PancakeView.DropShadow>("DropShadow");
            loadingCard.Style = GetResource<Style>("DefaultPancake");
            loadingCard.VerticalOptions = LayoutOptions.End;

            var loadingGrid = new Grid
            {
                Padding = new Thickness(15, 30, 10, 30),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 6
            };

            var loadingLayout = new StackLayout();

            var loadingLabel = new ExtLabel
            {
                Padding = new Thickness(0, 0, 0, 20),
                AutomationId = "LoadingLabel",
                HorizontalTextAlignment = TextAlignment.Center
            };
            loadingLabel.Text = Localize("System.loading", "Indlæser...");
            loadingLabel.TextColor = GetResource<Color>("SecondaryTextColor");
            loadingLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXL);
            loadingLayout.Children.Add(loadingLabel);

            var loadingIndicator = new ActivityIndicator
            {
                IsRunning = true,
                Scale = Device.RuntimePlatform == Device.iOS ? 2d : 1d,
                Color = GetResource<Color>("SecondaryTextColor")
            };
            loadingLayout.Children.Add(loadingIndicator);

            loadingGrid.Children.Add(loadingLayout);
            loadingCard.Content = loadingGrid;
            content.Children.Add(loadingCard);

            // Unapproved registrations
            var leaderButton = new ExtButton();
            Grid.SetColumn(leaderButton, 1);
            leaderButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("UnapprovedRegistrationsCount", converter: GetResource<IValueConverter>("IsGreaterThanZeroConverter")));
            leaderButton.Margin = new Thickness(10);
            leaderButton.SetBinding(ExtButton.CommandProperty, new Binding("GoToLeaderView"));
            leaderButton.SetValue(ExtButton.FillColorProperty, Color.White);
            leaderButton.SetBinding(ExtButton.TextProperty,
                new Binding("UnapprovedRegistrationsCount", converter: GetResource<IValueConverter>("RegistrationCountToStringConverter")));
            content.Children.Add(leaderButton);

            scrollView.Content = content;
            refreshView.Content = scrollView;
            Content = refreshView;
        }

        /// <summary>
        /// Returns the translation for token, with text as the Danish fallback, through the
        /// Translate markup extension.
        /// </summary>
        private static string Localize(string token, string text)
        {
            var translate = new Translate { Text = text, Token = token };
            return (string)((IMarkupExtension)translate).ProvideValue(null);
        }

        /// <summary>
        /// Throws when key is missing from the application resources or holds another type.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
