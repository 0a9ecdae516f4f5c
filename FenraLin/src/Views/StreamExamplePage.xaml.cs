/*
 * Code-behind for a Xamarin.Forms content page; its constructor only loads the page's
 * XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StreamExamplePage : ContentPage
    {

        public StreamExamplePage()
        {
            InitializeComponent();
        }
    }
}
