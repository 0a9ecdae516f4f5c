using FenraLin.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAbsencePage : FenraLin.UserControls.StyledPage
    {
        /// <summary>
        /// Markup is compiled at build time; the page content is one StackLayout named mainlayout.
        /// </summary>
        public EditAbsencePage()
        {
            // Must run before any code touches mainlayout, which stays null until this builds the
            // tree.
            InitializeComponent();
        }

        private void BtnClose_Clicked(object sender, EventArgs e)
        {

        }
    }
}
