/*
 * Code-behind for a salary-edit page that builds translated attachment menu choices, colours the
 * title red while the view model reports errors for Name, and turns taps into "attachmentOptions"
 * messages sent through MessagingCenter with an AttachmentAction. Whatever subscribes to those
 * messages then does the camera, picking, opening or removing work.
 */
using ImTools;
using FenraLin.Interfaces;
using FenraLin.Services;
using FenraLin.UserControls;
using FenraLin.UserControls.Pages;
using FenraLin.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    public partial class EditSalaryPage : ValidatedPage
    {
        public string[] AttachmentActions;

        private readonly ITranslationProvider _provider;

        public EditSalaryPage(ITranslationProvider translationProvider)
        {
            _provider = translationProvider;
            InitializeComponent();
            // The order here matters, because ExtButton_OnTapped maps positions 0, 1 and 2 to
            // camera, photo library and file picker.
            AttachmentActions = new string[]
            {
                _provider.TokenToText("TAKE_PIC_WITH_CAM", "Tilføj billede med kamera"),
                _provider.TokenToText("PICK_PIC_FROM_LIB", "Vælg billede fra bibliotek"),
                _provider.TokenToText("PICK_FILE_FROM_LIB", "Vælg fil fra mappe")

            };
        }
        protected override void ViewModel_ErrorsChanged(object sender, string propertyName)
        {
            var vm = BindingContext as EditSalaryPageViewModel;
            // If GetErrors returns something that is not a List<string>, the cast gives null and
            // the title stays black.
            var lstErrorsForProperty = vm.GetErrors(propertyName) as List<string>;
            var areThereErrorsForProperty = lstErrorsForProperty != null && lstErrorsForProperty.Any();
            switch (propertyName)
            {
                case nameof(vm.Name):
                    Title.TextColor = areThereErrorsForProperty ? Color.Red : Color.Black;
                    break;
            }
        }
        private async void ExtButton_OnTapped(object sender, EventArgs e)
        {
                        var action = await DisplayActionSheet(_provider.TokenToText("ATTACH_FILE", "Vedhæft fil"), _provider.TokenToText("System.Cancel","Annuller"), null, AttachmentActions);
            // The sheet returns the chosen text, so the choice is found by position. If two
            // translations were identical, the first index would win. A result not in the array,
            // such as cancel, matches no case and sends nothing.
            var selected = AttachmentActions.IndexOf(action);
            switch (selected)
            {
                case 0:
                    MessagingCenter.Send(this, "attachmentOptions", AttachmentAction.UseCamera);
                    break;
                case 1:
                    MessagingCenter.Send(this, "attachmentOptions", AttachmentAction.PickPhotoFromLibrary);
                    break;
                case 2:
                    MessagingCenter.Send(this, "attachmentOptions", AttachmentAction.PickFileFromSystem);
                    break;
            }
        }

        private void OnLabelTapped(object sender, EventArgs e)
        {
            // Asks the subscriber to open the current attachment.
            MessagingCenter.Send(this, "attachmentOptions", AttachmentAction.OpenAttachment);
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Asks the subscriber to remove the attachment.
            MessagingCenter.Send(this, "attachmentOptions", AttachmentAction.RemoveAttachment);
        }
    }
}
