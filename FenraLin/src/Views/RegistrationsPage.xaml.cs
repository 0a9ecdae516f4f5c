/*
 * Code-behind for a calendar page that lists registrations and has a floating action button with
 * an animated pane. The page builds each list card in code, feeds the calendar from view-model
 * events, and reports month changes back to the view model. Pressing and releasing the button
 * scales it. Clicking it toggles the pane, which flips showButtonPane and starts a fade-in or
 * fade-out. Long-press commands dim or restore the button through the _fabIsFaded flag.
 */
namespace FenraLin.Views
{
    using System;
    using System.Threading.Tasks;
    using FenraLin.UserControls;
    using FenraLin.ViewModels;
    using Syncfusion.SfCalendar.XForms;
    using Xamarin.CommunityToolkit.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.PancakeView;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationsPage : StyledPage
    {
        /// <summary>
        /// True while the button pane and cover are meant to be shown. It starts false, matching
        /// the faded-out state OnAppearing sets.
        /// </summary>
        private bool showButtonPane;
        /// <summary>
        /// Records whether the button pancake is dimmed to 0.1 opacity. Only FadeFABButton reads or
        /// flips it.
        /// </summary>
        private bool _fabIsFaded;
        /// <summary>
        /// Both long-press commands run the same toggle. A start followed by an end dims the
        /// button, then restores it.
        /// </summary>
        public Command LongPressedStart { get; set; }

        public Command LongPressedEnd { get; set; }

        public RegistrationsPage()
        {
            this.InitializeComponent();
            // The registration cards are built by LoadRegistrationTemplate.
            registrationsList.ItemTemplate = new DataTemplate(LoadRegistrationTemplate);
            this.IconImageSource = "calendar";
            this.showButtonPane = false;
            LongPressedStart = new Command(async () => await FadeFABButton());
            LongPressedEnd = new Command(async () => await FadeFABButton());
            // The view-model subscription is made only if a binding context already exists at this
            // point in the constructor.
            if (BindingContext is not null)
                ((RegistrationsPageViewModel)BindingContext).OnEventSourceUpdated +=
                    OnEventSourceUpdated;
        }

        /// <summary>
        /// Replaces the calendar's whole data source with the collection the view model raises.
        /// </summary>
        private void OnEventSourceUpdated(CalendarEventCollection eventSource)
        {
            calendar.DataSource = eventSource;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            calendar.MonthChanged += Calendar_MonthChanged;
            // A zero duration applies the faded-out opacities at once, so the cover and pane start
            // hidden each time the page appears.
            this.BoxCover.FadeTo(AnimationData.FabData.BoxCoverFadeOut, 0);
            this.ButtonPane.FadeTo(AnimationData.FabData.ButtonPaneFadeOut, 0);
        }

        private async void Button_OnPressed(object sender, EventArgs e)
        {
            // Press scales the inner button and rotates it 45 degrees over 350 ms, and awaits both
            // animations together.
            this.RegistrationsFabPancake.CancelAnimations();
            await Task.WhenAll(
                this.RegistrationsFab.ScaleTo(AnimationData.FabData.ScaleOnPressed, 350, Easing.SpringOut),
                this.RegistrationsFab.RotateTo(45, 350, Easing.SpringOut));
        }

        private async void Button_OnReleased(object sender, EventArgs e)
        {
            this.RegistrationsFabPancake.CancelAnimations();
            // Release scales the pancake container back to the release size.
            await this.RegistrationsFabPancake.ScaleTo(AnimationData.FabData.ScaleOnRelease, 350, Easing.SpringOut);
        }

        private async Task FadeFABButton()
        {
            this.RegistrationsFabPancake.CancelAnimations();

            // For example, the first call sees false and fades to 0.1 using the fade-out duration,
            // then sets the flag. The next call fades back to 1.
            if (this._fabIsFaded)
                await this.RegistrationsFabPancake.FadeTo(1, AnimationData.FabData.FabButtonFadeInDuration, Easing.SinIn);
            else
                await this.RegistrationsFabPancake.FadeTo(.1, AnimationData.FabData.FabButtonFadeOutDuration, Easing.SinOut);

            // The flag flips only after the awaited fade, so it tracks the direction most recently
            // finished.
            _fabIsFaded = !_fabIsFaded;
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // FadeIn and FadeOut are async void and are not awaited, so the click handler returns
            // while the animations still run.
            showButtonPane = !this.showButtonPane;
            if (showButtonPane)
            {
                FadeIn();
            }
            else
            {
                FadeOut();
            }
        }

        private async void FadeOut()
        {
            this.RegistrationsFabPancake.CancelAnimations();
            this.BoxCover.CancelAnimations();
            this.ButtonPane.CancelAnimations();

            await Task.Delay(10);

            // The cover fade, button scale, pane fade and rotation back to 0 run in parallel. The
            // code continues only once all four finish.
            await Task.WhenAll(
                this.BoxCover.FadeTo(AnimationData.FabData.BoxCoverFadeOut, AnimationData.FabData.BoxCoverFadeDuration, Easing.SinInOut),
                this.RegistrationsFabPancake.ScaleTo(AnimationData.FabData.ScaleOnRelease, AnimationData.FabData.FabButtonScaleDuration, Easing.SpringOut),
                this.ButtonPane.FadeTo(AnimationData.FabData.ButtonPaneFadeOut, AnimationData.FabData.ButtonPaneFadeDuration, Easing.SinInOut),
                this.RegistrationsFab.RotateTo(0, 350, Easing.CubicOut));
            
            Console.WriteLine("Fade out done.");

            // Hiding and disabling wait until the fades end, so the cover and pane stay visible
            // while they fade. Once hidden, they no longer take input.
            this.BoxCover.IsVisible = false;
            this.ButtonPane.IsVisible = false;
            this.BoxCover.IsEnabled = false;
            this.ButtonPane.IsEnabled = false;
        }

        private async void FadeIn()
        {
            this.RegistrationsFabPancake.CancelAnimations();
            this.BoxCover.CancelAnimations();
            this.ButtonPane.CancelAnimations();

            // The button is first brought back to full opacity over 100 ms, which undoes a
            // long-press dim before the pane opens.
            await this.RegistrationsFabPancake.FadeTo(1, 100, Easing.SinIn);
            // Visibility and enablement are set before the fade-in, so the cover and pane are on
            // screen while their opacity rises.
            this.ButtonPane.IsVisible = true;
            this.BoxCover.IsVisible = true;
            this.BoxCover.IsEnabled = true;
            this.ButtonPane.IsEnabled = true;
            await Task.WhenAll(
                this.RegistrationsFabPancake.ScaleTo(AnimationData.FabData.ScaleOnClicked, AnimationData.FabData.FabButtonScaleDuration, Easing.SpringOut),
                this.ButtonPane.FadeTo(AnimationData.FabData.ButtonPaneFadeIn, AnimationData.FabData.ButtonPaneFadeDuration, Easing.SpringOut),
                this.BoxCover.FadeTo(AnimationData.FabData.BoxCoverFadeIn, AnimationData.FabData.BoxCoverFadeDuration, Easing.SinInOut));
        }

        private void Calendar_MonthChanged(object sender, MonthChangedEventArgs e)
        {
            // CurrentMonth is assigned before the equality check, so the view model receives the
            // value even when the month did not change.
            var currentValue = e.CurrentValue;
            var previousValue = e.PreviousValue;
            (BindingContext as RegistrationsPageViewModel).CurrentMonth = currentValue;

            if (currentValue == previousValue)
            {
                return;
            }

            // Moving to the month that contains today selects today. Any other month, such as
            // month 3 of some year, selects the 1st of that month.
            if (currentValue.Month == DateTime.Today.Month && currentValue.Year == DateTime.Today.Year)
            {
                calendar.SelectedDate = DateTime.Today;
            }
            else
                calendar.SelectedDate = new DateTime(currentValue.Year, currentValue.Month, 1);
        }

        private void PrevMonth_Tapped(object sender, EventArgs e)
        {
            calendar.Backward();
        }

        private void NextMonth_Tapped(object sender, EventArgs e)
        {
            calendar.Forward();
        }

        /// <summary>
        /// The list calls this once per card, and the card's binding context is the list item. The
        /// grid columns are a 4-wide colour bar, a 50-wide date, a 1-wide separator, star-sized
        /// details and a 50-wide status icon.
        /// </summary>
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

            // Normal has no setters. Selected clears the grid's white background to transparent,
            // and leaving Selected returns the grid to white.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            commonStates.States.Add(selectedState);
            VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

            var colorBar = new StackLayout();
            Grid.SetColumn(colorBar, 0);
            // The "." path passes the whole item to the converter, with the string "true" as its
            // parameter.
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
            // The date labels bind to root's binding context rather than the item. As a result,
            // every card shows the same selected date.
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
            // The "dd" format gives a two-digit day, so the 5th shows as "05".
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
            // TypeName drives both the automation id and the visible text.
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
            // One converter gives the icon's accessibility help text from the item. A second
            // converter picks its image.
            statusIcon.SetBinding(AutomationProperties.HelpTextProperty,
                new Binding(".", converter: (IValueConverter)FindResource("EntryToStatusConverter")));
            statusIcon.SetBinding(Image.SourceProperty,
                new Binding(".", converter: (IValueConverter)FindResource("EntryStatusToIconConverter")));
            grid.Children.Add(statusIcon);

            card.Content = grid;
            return card;
        }

        /// <summary>
        /// Page resources are searched first, then application resources, and null is returned if
        /// neither holds the key. Callers that cast the result to Color would throw on null, while
        /// converter casts simply pass null on.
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
