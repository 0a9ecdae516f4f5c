using FenraLin.UserControls;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverviewPage : StyledPage, INavigationAware
    {
        /// <summary>
        /// Builds one overview entry in code: a header row with icon, title, arrow, amount and
        /// unit, plus expandable content with the hint and sub-balances. It returns the root
        /// StackLayout with its own name scope.
        /// </summary>
        private object CreateOverviewItem()
        {
            // Each item gets its own name scope, so repeated items can register the same names
            // without clashing with one another or with the page.
            INameScope nameScope = new NameScope();

            var itemTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The command parameter resolves to the enclosing Expander by ancestor search once the
            // item is in the tree, so OnLabelTapped receives the Expander rather than the bound
            // data item.
            itemTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                new Binding(".", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))));
            itemTapGesture.Tapped += OnLabelTapped;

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
            // The tap is attached to the whole header grid, so a tap anywhere on the row reaches
            // the handler.
            overviewItem.GestureRecognizers.Add(itemTapGesture);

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
            // Spanning both rows centres the 44x44 circle vertically beside the two-line amount
            // column.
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
            // These are ExtLabel bindable properties, so they are set through SetValue rather than
            // the initializer.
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
            // The arrow swaps to up_arrow while the ancestor Expander's IsExpanded matches the
            // trigger value, and reverts to down_arrow when it does not.
            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("up_arrow") });
            arrowImage.Triggers.Add(expandedTrigger);
            overviewItem.Children.Add(arrowImage);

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
            // Binding to "." passes the whole item to DayHourConverter, so the converter can pick
            // days or hours from more than one property.
            timeUnitLabel.SetBinding(Label.TextProperty,
                new Binding(".", converter: FindTemplateResource<IValueConverter>("DayHourConverter")));
            overviewItem.Children.Add(timeUnitLabel);

            var header = new StackLayout { Spacing = 0 };
            // The grid is wrapped so the Expander header is a single layout.
            header.Children.Add(overviewItem);

            var content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var hintSpan = new Span();
            hintSpan.SetBinding(Span.TextProperty, "CustomerSpecificHint");
            var formattedHint = new FormattedString();
            formattedHint.Spans.Add(hintSpan);
            formattedHint.Spans.Add(new Span { Text = " see more...", TextColor = Color.Blue });

            var hintText = new ExtLabel
            {
                StyleId = "hintText",
                Margin = new Thickness(20, 0),
                LineBreakMode = LineBreakMode.MiddleTruncation,
                MaxLines = 100,
                TextColor = FindTemplateResource<Color>("SecondaryTextColor"),
                FormattedText = formattedHint
            };
            // The label is hidden when the hint is null or empty, so the " see more..." span never
            // appears on its own.
            hintText.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CustomerSpecificHint", converter: FindTemplateResource<IValueConverter>("IsNotNullEmptyConverter")));

            var readMoreGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // This also passes the enclosing Expander, so OnReadMoreTapped can act on the item it
            // belongs to.
            readMoreGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                new Binding(".", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))));
            readMoreGesture.Tapped += OnReadMoreTapped;
            hintText.GestureRecognizers.Add(readMoreGesture);
            content.Children.Add(hintText);

            var subBalances = new StackLayout { Spacing = 0 };
            Grid.SetRow(subBalances, 1);
            subBalances.SetBinding(BindableLayout.ItemsSourceProperty, "RealTimeSubBalances");
            // Each sub-balance row is built by CreateSubBalanceItem whenever RealTimeSubBalances
            // supplies items; an empty or null source leaves the stack empty.
            BindableLayout.SetItemTemplate(subBalances, new DataTemplate(CreateSubBalanceItem));
            content.Children.Add(subBalances);

            var expander = new Expander
            {
                Header = header,
                Content = content
            };

            // A 1-unit-high frame in the page background colour serves as the line between
            // entries.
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

            // The scope is attached to the root, and the names registered below match each
            // element's StyleId.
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
        /// Page resources take precedence over application resources. A key missing from both makes
        /// the application indexer throw, and a value of another type makes the cast throw.
        /// </summary>
        private T FindTemplateResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
