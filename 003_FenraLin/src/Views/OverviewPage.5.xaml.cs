using FenraLin.Extensions;
using FenraLin.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace FenraLin.Views
{
    public partial class OverviewPage : StyledPage
    {
        private DataTemplate CreateBalanceTemplate()
        {
            // Builds one balance row: name on the left, remaining amount over its day or hour unit
            // on the right, then an optional help panel.
            return new DataTemplate(() =>
            {
                var body = new StackLayout();
                // Each templated item gets its own name scope so that "RemainingLabel" can be
                // registered once per row without clashing with the other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(body, nameScope);

                var grid = new Grid
                {
                    Margin = new Thickness(20, 0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // A fixed 50-unit column holds the amount and unit; the name takes the remaining
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });

                var nameLabel = new ExtLabel
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)FindStaticResource("PrimaryTextColor")
                };
                Grid.SetRow(nameLabel, 0);
                // The name spans both rows so it stays vertically beside the amount and unit pair.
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
                Grid.SetRow(remainingLabel, 0);
                Grid.SetColumn(remainingLabel, 1);
                remainingLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);
                remainingLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                remainingLabel.SetBinding(Label.TextProperty, new Binding("TotalRemaining"));
                nameScope.RegisterName("RemainingLabel", remainingLabel);
                // StyleId is set only when empty, so an id assigned elsewhere is kept.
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
                // The help note's visibility is decided per item by the converter, so only entries
                // it approves show the negative-balance explanation.
                helpPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("ShowHelpTextForCurrentYear")));

                var helpLabel = new ExtLabel
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.FromRgb(22, 62, 89)
                };
                var translate = new Translate
                {
                    Text = "Da du er forudlønnet, vil ferie optjent i indeværende måned først blive tildelt i næste måned, hvorfor din saldo indtil da vil være i minus.",
                    Token = "RealTimeBalance.CurrentYearNegativeValue"
                };
                // The Translate extension is evaluated by hand here because code has no XAML
                // service provider; the Danish text is the fallback for the token.
                helpLabel.Text = (string)((IMarkupExtension)translate).ProvideValue(null);
                helpLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                helpPanel.Content = helpLabel;

                body.Children.Add(helpPanel);

                return body;
            });
        }

        /// <summary>
        /// Resolves a resource by key from the page's own dictionary first, then the application's,
        /// so a page-level entry shadows an app-wide one. Returns null when neither holds the key,
        /// which makes the casts at the call sites throw or pass a null converter.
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
