/*
 * Page with no logic of its own; the constructor only builds its content from XAML.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    public partial class StubPage : ContentPage
    {
        public StubPage()
        {
            InitializeComponent();
        }
    }
}
