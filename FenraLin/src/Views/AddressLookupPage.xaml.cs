/*
 * Code-behind for a page based on StyledPage, whose layout comes from its compiled XAML.
 */
using FenraLin.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressLookupPage : StyledPage
    {
        public AddressLookupPage()
        {
            InitializeComponent();
        }
    }
}
