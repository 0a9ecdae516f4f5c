/*
 * Defines a compiled-XAML page that starts a login each time it is handed a QrScannerPageViewModel
 * as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRScannerPage : ContentPage
    {
        public QRScannerPage()
        {
            InitializeComponent();
        }


        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context type, or null, skips the login; the async void override
            // returns to the caller before Login finishes.
            if (BindingContext is ViewModels.QrScannerPageViewModel vm)
                await vm?.Login();
        }
    }
}
