using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DryIoc;
using Prism.Navigation;
using FenraLin.Database;
using FenraLin.Interfaces;
using FenraLin.UserControls;

namespace FenraLin.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OverviewPage : StyledPage, INavigationAware
	{
		/// <summary>
		/// Resolved once from the app container when the type is first used, so the container must
		/// be built before any OverviewPage exists.
		/// </summary>
		private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();

		public OverviewPage()
		{
			InitializeComponent();
		}

		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// Falls back to application-wide resources when the page does not define the key; the
			// indexer throws if neither has it.
			return Application.Current.Resources[key];
		}

		private DataTemplate CreateEntryTemplate()
		{
			return new DataTemplate(() =>
			{
				// Third row is a fixed 8-unit band reserved for the divider.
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

				var normalState = new VisualState { Name = "Normal" };
				var selectedState = new VisualState { Name = "Selected" };
				// A transparent background in the Selected state suppresses the platform's
				// selection highlight, so a tapped row looks the same as an unselected one.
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
				// Binds the whole entry, not a property, so the converter receives the entry
				// object itself.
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
				// Spans both text rows so the icon centres against the interval and failure lines
				// together.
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
				// The divider shows only when IsLast is false, so no line is drawn under the final
				// row.
				divider.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLast", converter: (IValueConverter)FindResource("InvertBoolConverter")));
				grid.Children.Add(divider);

				return grid;
			});
		}
	}
}
