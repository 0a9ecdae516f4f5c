using System.Collections.Generic;
using FenraLin.UserControls;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlFilePath("Views/DetailApprovalPage.xaml")]
    public partial class DetailApprovalPage : StyledPage
    {
        private sealed partial class InputTemplateLoader
        {
            /// <summary>
            /// Builds one item cell as a two-column, two-row grid. The icon sits in the Auto column
            /// and the text in the Star column, so the labels take all remaining width.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid { Margin = new Thickness(0, 15, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var icon = new Image { HeightRequest = 10 };
                Grid.SetColumn(icon, 0);
                // Binds to the whole item, not a property, so the converter picks the icon from
                // the kind of input.
                icon.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("EmployeeRegistrationInputToImage")));
                icon.WidthRequest = 15;
                icon.SetValue(IconTintColorEffect.TintColorProperty, (Color)FindResource("primary-blue"));
                grid.Children.Add(icon);

                var nameLabel = new ExtLabel();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Regular);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: (IValueConverter)FindResource("StartWithUpperConverter")));
                nameLabel.TextColor = (Color)FindResource("primary-blue");
                nameLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                grid.Children.Add(nameLabel);

                var valueLabel = new ExtLabel();
                Grid.SetColumn(valueLabel, 1);
                // Row 1 puts the value under the name, in the same column.
                Grid.SetRow(valueLabel, 1);
                valueLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Light);
                valueLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("EmployeeRegistrationInputConverter")));
                valueLabel.TextColor = (Color)FindResource("PrimaryTextColor");
                valueLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                grid.Children.Add(valueLabel);

                return grid;
            }

            /// <summary>
            /// Looks up a resource key the way StaticResource does: first in the parent elements
            /// held in parentValues, in their order, then in the application's resources. The first
            /// match wins. If neither has the key, it throws KeyNotFoundException instead of
            /// returning null, so a missing key fails loudly when the template is built.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Elements that are not VisualElements, or that have no Resources, are
                        // skipped, not treated as an error.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                var application = Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
