/*
 * Page that sets its icon and, when a label is tapped, shows a Danish yes/no alert asking the user
 * to confirm rejecting a registration.
 */
using FenraLin.UserControls;
using System;

namespace FenraLin.Views
{
    public partial class ApprovalPageCategoryPage : StyledPage
    {
        public ApprovalPageCategoryPage()
        {
            this.InitializeComponent();

            IconImageSource = "approval";
        }

        /// <summary>
        /// Async void because event handlers must return void; the alert is shown over the app's
        /// current main page.
        /// </summary>
        private async void OnLabelTapped(object sender, EventArgs e)
        {
            await App.Current.MainPage.DisplayAlert("Afvis registrering",
                "Du er ved at afvise en registrering - godkend venligst beslutningen igen",
                "Ja", "Nej");
        }
    }
}
