/*
 * Code-behind for a XAML-compiled page based on StyledPage; construction only builds the page's
 * markup.
 */
using FenraLin.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailAbsencePage : StyledPage
    {
        public DetailAbsencePage()
        {
            InitializeComponent();
        }
    }
}
