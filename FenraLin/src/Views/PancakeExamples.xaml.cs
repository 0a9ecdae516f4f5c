/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and sets its title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PancakeExamples : ContentPage
    {
        public PancakeExamples()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this replaces any Title given in the XAML.
            this.Title = "Pancake Examples";
        }
    }
}
