using FenraLin.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace FenraLin.Views
{
	public partial class RegistrationsPage
	{
		private View LoadRegistrationTemplate()
		{
			var card = new PancakeView
			{
				Margin = new Thickness(10, 0, 10, 0),
				CornerRadius = new CornerRadius(5),
				Shadow = (DropShadow)FindResource("DropShadow")
			};

			var grid = new Grid
			{
				Padding = new Thickness(0, 0, 2, 0),
				BackgroundColor = Color.White,
				ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("4,50,1,*,50")
			};

			// The group name must be "CommonStates" for the Normal/Selected states to be picked
			// up; while selected, the grid background becomes transparent instead of white.
			var commonStates = new VisualStateGroup { Name = "CommonStates" };
			commonStates.States.Add(new VisualState { Name = "Normal" });
			var selectedState = new VisualState { Name = "Selected" };
			selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			commonStates.States.Add(selectedState);
			VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

			var colorBar = new StackLayout();
			Grid.SetColumn(colorBar, 0);
			colorBar.SetBinding(VisualElement.BackgroundColorProperty,
				new Binding(".", converter: (IValueConverter)FindResource("EntryToColorConverter"), converterParameter: "true"));
			grid.Children.Add(colorBar);

			var dateStack = new StackLayout
			{
				Margin = new Thickness(0, 8, 0, 8),
				Spacing = 2
			};
			Grid.SetColumn(dateStack, 1);

			var dayNameLabel = new ExtLabel
			{
				HorizontalOptions = LayoutOptions.Center,
				TextColor = (Color)FindResource("SecondaryTextColor"),
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			// The source is root, not the entry, so every card shows the page's selected date, not
			// a date from the entry.
			dayNameLabel.SetBinding(Label.TextProperty,
				new Binding("BindingContext.SelectedDate", converter: (IValueConverter)FindResource("DateToDayNameConverter"), source: root));
			dayNameLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontS);
			dateStack.Children.Add(dayNameLabel);

			var dayNumberLabel = new ExtLabel
			{
				HorizontalOptions = LayoutOptions.Center,
				TextColor = (Color)FindResource("PrimaryTextColor"),
				VerticalOptions = LayoutOptions.Start
			};
			dayNumberLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
			dayNumberLabel.SetBinding(Label.TextProperty,
				new Binding("BindingContext.SelectedDate", stringFormat: "{0:dd}", source: root));
			dayNumberLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
			dateStack.Children.Add(dayNumberLabel);
			grid.Children.Add(dateStack);

			var separator = new StackLayout
			{
				Margin = new Thickness(0, 5, 0, 5),
				BackgroundColor = (Color)FindResource("GreySeparator")
			};
			Grid.SetColumn(separator, 2);
			grid.Children.Add(separator);

			var detailsStack = new StackLayout
			{
				Margin = new Thickness(10, 7, 0, 8),
				Spacing = 4
			};
			Grid.SetColumn(detailsStack, 3);

			var typeLabel = new ExtLabel
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = (Color)FindResource("PrimaryTextColor")
			};
			// TypeName is also used as the AutomationId, so cards with the same type share an id.
			typeLabel.SetBinding(Element.AutomationIdProperty, new Binding("TypeName"));
			typeLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
			typeLabel.SetBinding(Label.TextProperty, new Binding("TypeName"));
			detailsStack.Children.Add(typeLabel);

			var amountLabel = new ExtLabel
			{
				TextColor = (Color)FindResource("SecondaryTextColor")
			};
			amountLabel.SetBinding(Label.TextProperty,
				new Binding(".", converter: (IValueConverter)FindResource("EntryToAmountConverter")));
			detailsStack.Children.Add(amountLabel);
			grid.Children.Add(detailsStack);

			var statusIcon = new Image
			{
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(statusIcon, 4);
			statusIcon.SetBinding(AutomationProperties.HelpTextProperty,
				new Binding(".", converter: (IValueConverter)FindResource("EntryToStatusConverter")));
			statusIcon.SetBinding(Image.SourceProperty,
				new Binding(".", converter: (IValueConverter)FindResource("EntryStatusToIconConverter")));
			grid.Children.Add(statusIcon);

			card.Content = grid;
			return card;
		}

		/// <summary>
		/// Looks in the page's own resources first, so a page key hides an application key with the
		/// same name; returns null when neither has it. The Color casts at the call sites unbox
		/// that result and throw when a key is missing.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
