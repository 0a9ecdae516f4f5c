namespace FenraLin.Views
{
    using System;
    using System.Threading.Tasks;
    using FenraLin.Configurations;
    using FenraLin.Essentials;
    using FenraLin.UserControls;
    using FenraLin.ViewModels;
    using Syncfusion.SfCalendar.XForms;
    using Xamarin.CommunityToolkit.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationsPage : StyledPage
    {
        private bool showButtonPane;
        private bool _fabIsFaded;
        public Command LongPressedStart { get; set; }

        public Command LongPressedEnd { get; set; }

        public RegistrationsPage()
        {
            this.InitializeComponent();
            this.IconImageSource = "calendar";
            this.showButtonPane = false;
            LongPressedStart = new Command(async () => await FadeFABButton());
            LongPressedEnd = new Command(async () => await FadeFABButton());
            // The handler is attached only if the binding context is already set here. Any view
            // model assigned later is never subscribed.
            if (BindingContext is not null)
                ((RegistrationsPageViewModel)BindingContext).OnEventSourceUpdated +=
                    OnEventSourceUpdated;
        }

        private void OnEventSourceUpdated(CalendarEventCollection eventSource)
        {
            calendar.DataSource = eventSource;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            calendar.MonthChanged += Calendar_MonthChanged;
            // A zero-length fade sets opacity to 0 at once, so each time the page appears the
            // cover and pane start fully transparent.
            this.BoxCover.FadeTo(0, 0);
            this.ButtonPane.FadeTo(0, 0);
        }

        private async void Button_OnPressed(object sender, EventArgs e)
        {
            this.RegistrationsFabPancake.CancelAnimations();
            await Task.WhenAll(
                this.RegistrationsFab.ScaleTo(0.9, 350, Easing.SpringOut),
                this.RegistrationsFab.RotateTo(45, 350, Easing.SpringOut));
        }

        private async void Button_OnReleased(object sender, EventArgs e)
        {
            this.RegistrationsFabPancake.CancelAnimations();
            await this.RegistrationsFabPancake.ScaleTo(1, 350, Easing.SpringOut);
        }

        /// <summary>
        /// Start and end of a long press both toggle, so each pair of calls dims the button to 0.1
        /// in 250 ms and then restores it over 2000 ms. If one call is missed, the _fabIsFaded flag
        /// and the real opacity fall out of step.
        /// </summary>
        private async Task FadeFABButton()
        {
            this.RegistrationsFabPancake.CancelAnimations();

            if (this._fabIsFaded)
                await this.RegistrationsFabPancake.FadeTo(1, 2000, Easing.SinIn);
            else
                await this.RegistrationsFabPancake.FadeTo(.1, 250, Easing.SinOut);

            _fabIsFaded = !_fabIsFaded;
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Unlike FadeIn, this only scales the button back to 1 and never restores its opacity, so
        /// a faded button stays faded after the pane closes.
        /// </summary>
        private async void FadeOut()
        {
            this.RegistrationsFabPancake.CancelAnimations();
            this.BoxCover.CancelAnimations();
            this.ButtonPane.CancelAnimations();

            await Task.Delay(10);

            await Task.WhenAll(
                this.BoxCover.FadeTo(0, 250, Easing.SinInOut),
                this.RegistrationsFabPancake.ScaleTo(1, 250, Easing.SpringOut),
                this.ButtonPane.FadeTo(0, 350, Easing.SinInOut),
                this.RegistrationsFab.RotateTo(0, 350, Easing.CubicOut));
            
            Console.WriteLine("Fade out done.");

            // Hiding and disabling the cover and pane only after the fades finish lets them
            // animate out, and then stops them from catching taps over the calendar.
            this.BoxCover.IsVisible = false;
            this.ButtonPane.IsVisible = false;
            this.BoxCover.IsEnabled = false;
            this.ButtonPane.IsEnabled = false;
        }

        /// <summary>
        /// The button is brought back to full opacity first, so a long-press fade never carries
        /// into the open menu. Visibility is switched on before fading, because a hidden view would
        /// fade in unseen.
        /// </summary>
        private async void FadeIn()
        {
            this.RegistrationsFabPancake.CancelAnimations();
            this.BoxCover.CancelAnimations();
            this.ButtonPane.CancelAnimations();

            await this.RegistrationsFabPancake.FadeTo(1, 100, Easing.SinIn);
            this.ButtonPane.IsVisible = true;
            this.BoxCover.IsVisible = true;
            this.BoxCover.IsEnabled = true;
            this.ButtonPane.IsEnabled = true;
            await Task.WhenAll(
                this.RegistrationsFabPancake.ScaleTo(1.2, 250, Easing.SpringOut),
                this.ButtonPane.FadeTo(1, 350, Easing.SpringOut),
                this.BoxCover.FadeTo(.5, 250, Easing.SinInOut));
        }

        private void Calendar_MonthChanged(object sender, MonthChangedEventArgs e)
        {
            var currentValue = e.CurrentValue;
            var previousValue = e.PreviousValue;
            (BindingContext as RegistrationsPageViewModel).CurrentMonth = currentValue;

            if (currentValue == previousValue)
            {
                return;
            }

            // In the current month the selection goes to today. In any other month it goes to the
            // 1st, so a jump to March 2024 selects 1 March 2024.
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
    }
}
