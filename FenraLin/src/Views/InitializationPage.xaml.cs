/*
 * Animates the page's progress bar each time the view model reports a new Progress value. It
 * listens for property changes only while the page is shown.
 */
using System.ComponentModel;
using FenraLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitializationPage
    {
        private InitializationPageViewModel viewModel;

        public InitializationPage()
        {
            InitializeComponent();
            // Read after InitializeComponent, because that call applies the page's XAML, including
            // any binding context set there.
            viewModel = BindingContext as InitializationPageViewModel;
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.PropertyChanged += OnPropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing, so repeated appearances never stack
            // duplicate handlers.
            viewModel.PropertyChanged -= OnPropertyChanged;
        }

        private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(viewModel.Progress):
                    // Stops any running animation so the new 250 ms ease moves from the bar's
                    // current value toward the latest Progress.
                    ProgressBar.CancelAnimations();
                    await ProgressBar.ProgressTo(viewModel.Progress, 250, Easing.CubicOut);
                    break;
            }
        }
    }
}
