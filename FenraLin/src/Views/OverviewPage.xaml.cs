/*
 * Builds the overview page entirely in code and handles the taps that expand real-time balance
 * items. InitializeComponent stacks cards inside a pull-to-refresh scroll view, and each card is
 * shown or hidden by a binding to the Prism-autowired view model. Each balance item comes from
 * CreateOverviewItem: an Expander whose header tap runs OnLabelTapped and whose hint label tap
 * runs OnReadMoreTapped. These two handlers and the two Set…Settings helpers share page-level
 * fields, so the read-more state always reflects the item expanded most recently. Resources are
 * looked up in the page dictionary first and then in the application dictionary, except in
 * GetResource, which reads only the application.
 */
using System;
using System.Threading.Tasks;
using FenraLin.Behaviors;
using FenraLin.Extensions;
using FenraLin.Interfaces;
using FenraLin.UserControls;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverviewPage : StyledPage, INavigationAware
    {
        /// <summary>
        /// This page, as InitializeComponent names it.
        /// </summary>
        private OverviewPage Overview;

        /// <summary>
        /// The Expander most recently opened by OnLabelTapped. When another item is opened, this
        /// one is collapsed, so header taps leave only one item open.
        /// </summary>
        private Expander _previouslyExpanded;

        /// <summary>
        /// True after SetReadLessSettings has shown the full hint, and false after
        /// SetReadMoreSettings has truncated it. OnReadMoreTapped reads it to switch to the
        /// opposite state.
        /// </summary>
        private bool _isReadMoreActive;
        /// <summary>
        /// Set when an item expands: true if its hint is longer than 100 characters. It is shared
        /// by all items, so it describes only the last item expanded, and OnReadMoreTapped ignores
        /// taps while it is false.
        /// </summary>
        private bool _hasReadMoreText;

        /// <summary>
        /// Resolved once, when the type is initialised; it supplies the translated "read more" link
        /// text in SetReadMoreSettings.
        /// </summary>
        private static readonly ITranslationProvider TranslateProvider = CrossBase.TranslateProvider;

        /// <summary>
        /// The whole visual tree is built by InitializeComponent before the tab icon is assigned.
        /// </summary>
        public OverviewPage()
        {
            InitializeComponent();

            IconImageSource = "overview";

            var scanner = new MobileBarcodeScanner();
            TestAsync(scanner);
        }

        async Task TestAsync(MobileBarcodeScanner scanner)
        {
        }

        /// <summary>
        /// Toggles an expanded hint between truncated-with-link and full text. Taps from anything
        /// other than an ExtLabel are ignored, and so are taps while the last expanded hint was 100
        /// characters or shorter. After the switch, the Expander passed as the tap parameter (bound
        /// to the ancestor Expander in CreateOverviewItem) is re-measured, because the label's
        /// height has changed.
        /// </summary>
        private void OnReadMoreTapped(object sender, EventArgs e)
        {
            if (!(sender is ExtLabel label)) return;
            if (!_hasReadMoreText) return;

            // _isReadMoreActive is true while the full text is shown, so a tap in that state
            // truncates again; otherwise it expands.
            if (_isReadMoreActive)
            {
                SetReadMoreSettings(label);
            }
            else
            {
                SetReadLessSettings(label);
            }

            if (((TappedEventArgs)e).Parameter is Expander expander)
            {
                expander.ForceUpdateSize();
            }
        }
        /// <summary>
        /// Handles a tap on an item header. The tap parameter is the item's ancestor Expander,
        /// which is toggled. Only on expansion does the handler then set up the hint and collapse
        /// the previously opened item; collapsing changes no page state.
        /// </summary>
        private void OnLabelTapped(object sender, EventArgs e)
        {
            if (!(((TappedEventArgs)e).Parameter is Expander expander)) return;

            expander.IsExpanded = !expander.IsExpanded;

            // "hintText" is registered in the item's own name scope in CreateOverviewItem, so this
            // finds the hint of the tapped item only.
            var hintLabel = (ExtLabel)expander.FindByName("hintText");
            // Span 0 is the bound hint text, because the template always adds two spans with the
            // hint first. An empty or null hint skips the read-more setup entirely.
            var hasHintText = !string.IsNullOrEmpty(hintLabel?.FormattedText?.Spans[0]?.Text);

            if (expander.IsExpanded)
            {
                if (hasHintText)
                {
                    // Example: a 150-character hint starts truncated with a "read more" link, and
                    // taps on it toggle. An 80-character hint is shown wrapped with no link, and
                    // _hasReadMoreText = false makes OnReadMoreTapped ignore taps on it.
                    if (hintLabel.FormattedText.Spans[0].Text.Length > 100)
                    {
                        _hasReadMoreText = true;
                        SetReadMoreSettings(hintLabel);
                    }
                    else
                    {
                        _hasReadMoreText = false;
                        SetReadLessSettings(hintLabel);
                    }

                    // The line-break mode changed after the Expander may already have measured its
                    // content, so its size is recalculated here.
                    expander.ForceUpdateSize();
                }

                // Re-tapping the same item never reaches this branch while it is open, because
                // that tap collapses it and skips the whole block.
                if (_previouslyExpanded != null && _previouslyExpanded != expander)
                {
                    _previouslyExpanded.IsExpanded = false;
                }

                _previouslyExpanded = expander;
            }
        }

        /// <summary>
        /// Puts the translated link text (fallback "read more"), prefixed by a space, into span 1,
        /// which replaces the template's initial " see more...". Middle truncation then shortens
        /// the hint. Clearing the flag means the next hint tap shows the full text.
        /// </summary>
        private void SetReadMoreSettings(ExtLabel label)
        {
            label.FormattedText.Spans[1].Text = " " + TranslateProvider.TokenToText("System.ReadMore", "read more");
            label.LineBreakMode = LineBreakMode.MiddleTruncation;
            _isReadMoreActive = false;
        }

        /// <summary>
        /// Empties the link span and wraps words so the whole hint is visible. Setting the flag
        /// means the next hint tap truncates again.
        /// </summary>
        private void SetReadLessSettings(ExtLabel label)
        {
            label.FormattedText.Spans[1].Text = string.Empty;
            label.LineBreakMode = LineBreakMode.WordWrap;
            _isReadMoreActive = true;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Builds the page tree from top to bottom: offline warning (visible when IsOnline is
        /// false), failed-registrations list (visible on HasFailedRegistrations), illustration,
        /// balances card (visible when IsEmpty is false), loading card (visible when IsEmpty is
        /// true), and the leader button (visible through IsGreaterThanZeroConverter on
        /// UnapprovedRegistrationsCount). The balances and loading cards bind the same flag with
        /// opposite sense, so exactly one of them shows. The illustration's -158 bottom margin
        /// makes the following card overlap it. Every resource here comes from the application
        /// dictionary through GetResource.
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

            failedRegistrationsList.ItemTemplate = CreateEntryTemplate();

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

            BindableLayout.SetItemTemplate(balancesLayout, new DataTemplate(CreateOverviewItem));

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
        /// Evaluates the Translate markup extension outside XAML with a null service provider and
        /// casts its result to string. The page title, warnings and loading text are all produced
        /// this way.
        /// </summary>
        private static string Localize(string token, string text)
        {
            var translate = new Translate { Text = text, Token = token };
            return (string)((IMarkupExtension)translate).ProvideValue(null);
        }

        /// <summary>
        /// Reads only the application dictionary, ignoring page resources. The indexer throws
        /// KeyNotFoundException for a missing key, and the cast throws if the stored value has
        /// another type.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Looks in the page dictionary first and falls back to the application dictionary, whose
        /// indexer throws when the key is missing there too. Only the failed-registration template
        /// uses it.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Item template for the failed-registrations list. Each item grid has the interval in row
        /// 0, the failure message in row 1, a status icon spanning both rows in the 50-unit column,
        /// and a divider in the 8-unit row 2. The lambda runs once per created item, so resources
        /// are looked up every time.
        /// </summary>
        private DataTemplate CreateEntryTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(50) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(8) }
                    }
                };

                // Selected sets a transparent background so the selected row shows no highlight.
                // Normal is empty but gives the group a state to return to.
                var normalState = new VisualState { Name = "Normal" };
                var selectedState = new VisualState { Name = "Selected" };
                selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(normalState);
                commonStates.States.Add(selectedState);
                VisualStateManager.SetVisualStateGroups(grid, new VisualStateGroupList { commonStates });

                var intervalLabel = new ExtLabel
                {
                    Margin = new Thickness(20, 0, 0, 0)
                };
                intervalLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
                // The binding path "." hands the whole entry to the converter, not a single
                // property.
                intervalLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("EntryToIntervalConverter")));
                grid.Children.Add(intervalLabel);

                var failureLabel = new ExtLabel
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("SecondaryTextColor")
                };
                Grid.SetRow(failureLabel, 1);
                failureLabel.SetBinding(Label.TextProperty, new Binding("SyncFailureMessage"));
                grid.Children.Add(failureLabel);

                var statusImage = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRowSpan(statusImage, 2);
                Grid.SetColumn(statusImage, 1);
                statusImage.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("EntryStatusToIconConverter")));
                grid.Children.Add(statusImage);

                var divider = new BoxView
                {
                    Style = (Style)FindResource("horizontalOverlayDivider"),
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(divider, 2);
                Grid.SetColumnSpan(divider, 2);
                // Hidden on the entry whose IsLast is true, so no divider trails the final row.
                divider.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLast", converter: (IValueConverter)FindResource("InvertBoolConverter")));
                grid.Children.Add(divider);

                return grid;
            });
        }

        /// <summary>
        /// Template body for one RealTimeBalances element. The root stack holds an Expander and a
        /// one-unit separator. The Expander's header is the summary row grid, and its content is
        /// the hint plus the sub-balance rows. A fresh name scope per item keeps names such as
        /// "hintText" from colliding between items.
        /// </summary>
        private object CreateOverviewItem()
        {
            INameScope nameScope = new NameScope();

            // Single tap on the header grid; its parameter is the nearest ancestor Expander, which
            // OnLabelTapped toggles.
            var itemTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            itemTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                new Binding(".", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))));
            itemTapGesture.Tapped += OnLabelTapped;

            // Columns are a 66-unit icon column, a star title column, and auto-sized columns for
            // the arrow and the amounts. Two star rows let the remaining amount sit over its unit.
            var overviewItem = new Grid
            {
                StyleId = "OverviewItem",
                Margin = new Thickness(0),
                Padding = new Thickness(10, 10),
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(66) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            overviewItem.GestureRecognizers.Add(itemTapGesture);

            // Corner radius 22 on a 44 by 44 box makes a circle behind the 30 by 30 type icon.
            var iconBackground = new PancakeView
            {
                BackgroundColor = Color.FromHex("#EBF7FF"),
                CornerRadius = new CornerRadius(22),
                HeightRequest = 44,
                WidthRequest = 44,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(iconBackground, 0);
            Grid.SetRowSpan(iconBackground, 2);
            overviewItem.Children.Add(iconBackground);

            var registrationTypeImage = new Image
            {
                StyleId = "RegistrationTypeImage",
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(registrationTypeImage, 0);
            Grid.SetRowSpan(registrationTypeImage, 2);
            Grid.SetColumn(registrationTypeImage, 0);
            registrationTypeImage.SetBinding(Image.SourceProperty,
                new Binding("Icon", converter: FindTemplateResource<IValueConverter>("IconConverter")));
            overviewItem.Children.Add(registrationTypeImage);

            var titleLabel = new ExtLabel
            {
                StyleId = "TitleLabel",
                Margin = new Thickness(10, 0, 0, 0),
                TextColor = FindTemplateResource<Color>("PrimaryTextColor")
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetRowSpan(titleLabel, 2);
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
            titleLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
            titleLabel.SetBinding(Label.TextProperty, "CustomerSpecificName");
            overviewItem.Children.Add(titleLabel);

            var arrowImage = new Image
            {
                HeightRequest = 14,
                WidthRequest = 35,
                Source = ImageSource.FromFile("down_arrow"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(arrowImage, 0);
            Grid.SetRowSpan(arrowImage, 2);
            Grid.SetColumn(arrowImage, 2);
            // While the ancestor Expander's IsExpanded matches "True", the arrow source becomes
            // up_arrow. When the trigger stops matching, the down_arrow set above is restored.
            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("up_arrow") });
            arrowImage.Triggers.Add(expandedTrigger);
            overviewItem.Children.Add(arrowImage);

            // The -6 bottom margin pulls the large amount down towards the unit label in row 1.
            var remainingLabel = new ExtLabel
            {
                StyleId = "RemainingLabel",
                Margin = new Thickness(0, 0, 10, -6),
                HorizontalOptions = LayoutOptions.End,
                TextColor = FindTemplateResource<Color>("PrimaryTextColor")
            };
            Grid.SetRow(remainingLabel, 0);
            Grid.SetColumn(remainingLabel, 3);
            remainingLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);
            remainingLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXL);
            remainingLabel.SetBinding(Label.TextProperty, "TotalRemaining");
            overviewItem.Children.Add(remainingLabel);

            var timeUnitLabel = new ExtLabel
            {
                StyleId = "TimeUnitLabel",
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                TextColor = FindTemplateResource<Color>("PrimaryTextColor")
            };
            Grid.SetRow(timeUnitLabel, 1);
            Grid.SetColumn(timeUnitLabel, 3);
            timeUnitLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
            timeUnitLabel.SetBinding(Label.TextProperty,
                new Binding(".", converter: FindTemplateResource<IValueConverter>("DayHourConverter")));
            overviewItem.Children.Add(timeUnitLabel);

            var header = new StackLayout { Spacing = 0 };
            header.Children.Add(overviewItem);

            var content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // The span order is relied on elsewhere: index 0 is the bound hint, and index 1 is the
            // link span that SetReadMoreSettings and SetReadLessSettings overwrite.
            var hintSpan = new Span();
            hintSpan.SetBinding(Span.TextProperty, "CustomerSpecificHint");
            var formattedHint = new FormattedString();
            formattedHint.Spans.Add(hintSpan);
            formattedHint.Spans.Add(new Span { Text = " see more...", TextColor = Color.Blue });

            // Starts truncated in the middle until OnLabelTapped chooses truncated or wrapped from
            // the hint length.
            var hintText = new ExtLabel
            {
                StyleId = "hintText",
                Margin = new Thickness(20, 0),
                LineBreakMode = LineBreakMode.MiddleTruncation,
                MaxLines = 100,
                TextColor = FindTemplateResource<Color>("SecondaryTextColor"),
                FormattedText = formattedHint
            };
            // A null or empty CustomerSpecificHint hides the label; OnLabelTapped also skips the
            // read-more setup in that case.
            hintText.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CustomerSpecificHint", converter: FindTemplateResource<IValueConverter>("IsNotNullEmptyConverter")));

            // Tapping the hint passes the same ancestor Expander so OnReadMoreTapped can
            // re-measure it after changing the text layout.
            var readMoreGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            readMoreGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                new Binding(".", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))));
            readMoreGesture.Tapped += OnReadMoreTapped;
            hintText.GestureRecognizers.Add(readMoreGesture);
            content.Children.Add(hintText);

            var subBalances = new StackLayout { Spacing = 0 };
            Grid.SetRow(subBalances, 1);
            subBalances.SetBinding(BindableLayout.ItemsSourceProperty, "RealTimeSubBalances");
            // Each sub-balance row is built by CreateBalanceTemplate whenever RealTimeSubBalances
            // supplies items; an empty or null source leaves the stack empty.
            BindableLayout.SetItemTemplate(subBalances, CreateBalanceTemplate());
            content.Children.Add(subBalances);

            var expander = new Expander
            {
                Header = header,
                Content = content
            };

            // A one-unit Frame in the background colour, used as a line between consecutive items.
            var overSeparator = new Frame
            {
                StyleId = "overSeparator",
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = FindTemplateResource<Color>("BackgroundColor"),
                HasShadow = false,
                HeightRequest = 1
            };

            var itemRoot = new StackLayout { Spacing = 0 };
            itemRoot.Children.Add(expander);
            itemRoot.Children.Add(overSeparator);

            // The scope is set on the root before the names are registered. FindByName called on
            // the Expander walks up its parents and reaches this scope.
            NameScope.SetNameScope(itemRoot, nameScope);
            nameScope.RegisterName("OverviewItem", overviewItem);
            nameScope.RegisterName("RegistrationTypeImage", registrationTypeImage);
            nameScope.RegisterName("TitleLabel", titleLabel);
            nameScope.RegisterName("RemainingLabel", remainingLabel);
            nameScope.RegisterName("TimeUnitLabel", timeUnitLabel);
            nameScope.RegisterName("hintText", hintText);
            nameScope.RegisterName("overSeparator", overSeparator);

            return itemRoot;
        }

        /// <summary>
        /// Same lookup order as FindResource, with a cast to T; a key missing from both
        /// dictionaries throws from the application indexer.
        /// </summary>
        private T FindTemplateResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Item template for each RealTimeSubBalances element. The name spans two 22-unit rows in
        /// the star column, the remaining amount and its unit sit top and bottom in the 50-unit
        /// column, and a help panel below shows when ShowHelpTextForCurrentYear converts the whole
        /// item to true. Each created row gets its own name scope.
        /// </summary>
        private DataTemplate CreateBalanceTemplate()
        {
            return new DataTemplate(() =>
            {
                var body = new StackLayout();
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(body, nameScope);

                var grid = new Grid
                {
                    Margin = new Thickness(20, 0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });

                var nameLabel = new ExtLabel
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)FindStaticResource("PrimaryTextColor")
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetRowSpan(nameLabel, 2);
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
                nameLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                nameLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("SubTypeToNameConverter")));
                grid.Children.Add(nameLabel);

                var remainingLabel = new ExtLabel
                {
                    Padding = new Thickness(0, 0, 0, -4),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    TextColor = (Color)FindStaticResource("PrimaryTextColor")
                };
                // End alignment with -4 bottom padding here, and Start alignment on the unit label
                // below, draw both lines towards the boundary between the two rows.
                Grid.SetRow(remainingLabel, 0);
                Grid.SetColumn(remainingLabel, 1);
                remainingLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);
                remainingLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                remainingLabel.SetBinding(Label.TextProperty, new Binding("TotalRemaining"));
                nameScope.RegisterName("RemainingLabel", remainingLabel);
                // Mirrors the registered name into StyleId only when none is set.
                if (remainingLabel.StyleId == null)
                    remainingLabel.StyleId = "RemainingLabel";
                grid.Children.Add(remainingLabel);

                var unitLabel = new ExtLabel
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = (Color)FindStaticResource("PrimaryTextColor")
                };
                Grid.SetRow(unitLabel, 1);
                Grid.SetColumn(unitLabel, 1);
                unitLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXS);
                unitLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("DayHourConverter")));
                grid.Children.Add(unitLabel);

                body.Children.Add(grid);

                var helpPanel = new PancakeView
                {
                    Margin = new Thickness(20, 0, 20, 10),
                    Padding = new Thickness(10),
                    BackgroundColor = Color.FromRgb(220, 238, 250),
                    CornerRadius = new CornerRadius(5)
                };
                // The converter receives the whole sub-balance item, not one property.
                helpPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("ShowHelpTextForCurrentYear")));

                var helpLabel = new ExtLabel
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.FromRgb(22, 62, 89)
                };
                // Built and evaluated once per created row, giving the translated help text for
                // the token with the given Danish text.
                var translate = new Translate
                {
                    Text = "Da du er forudlønnet, vil ferie optjent i indeværende måned først blive tildelt i næste måned, hvorfor din saldo indtil da vil være i minus.",
                    Token = "RealTimeBalance.CurrentYearNegativeValue"
                };
                helpLabel.Text = (string)((IMarkupExtension)translate).ProvideValue(null);
                helpLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                helpPanel.Content = helpLabel;

                body.Children.Add(helpPanel);

                return body;
            });
        }

        /// <summary>
        /// Page dictionary, then application dictionary, else null, which also covers
        /// Application.Current being null. Callers cast the result: a null converter just leaves
        /// the binding unconverted, while a null unboxed to Color throws NullReferenceException.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
