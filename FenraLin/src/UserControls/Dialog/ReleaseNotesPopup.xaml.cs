using System.Windows.Input;
using FenraLin.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls.Dialog
{
    /// <summary>
    /// Shows the release notes of the builds from buildFromStorage to currentBuild, both included.
    /// CancelCommand, given by whoever pushes the popup, runs from the close icon.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReleaseNotesPopup : PopupPage
    {
        public static readonly BindableProperty CancelCommandProperty =
            BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(ReleaseNotesPopup));

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        public ReleaseNotesPopup(int buildFromStorage, int currentBuild)
        {
            InitializeComponent();
            // The XAML's autowiring has set the view model by now.
            ((ReleaseNotesPopupViewModel)BindingContext).LoadChanges(buildFromStorage, currentBuild);
        }
    }
}
