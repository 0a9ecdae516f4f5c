/*
 * Code-behind for a StyledPage whose constructor only loads the layout defined in its XAML.
 */
using FenraLin.UserControls;
using FenraLin.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    public partial class DetailSalaryPage : StyledPage
    {
        public DetailSalaryPage()
        {
            InitializeComponent();
        }
    }
}
