/*
 * Code-behind for a page built on StyledPage, whose XAML markup is compiled at build time and
 * loaded by the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class EditAbsencePage : UserControls.StyledPage
    {
        public EditAbsencePage()
        {
            InitializeComponent ();
        }

        private void BtnClose_Clicked(object sender, EventArgs e)
        {

        }
    }
}
