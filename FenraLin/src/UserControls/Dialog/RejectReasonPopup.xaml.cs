using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls.Dialog
{
    /// <summary>
    /// Asks for the reason a registration is rejected. RejectCommand runs with the typed message
    /// (the reject button is active once the view model's rule accepts it); CancelCommand runs from
    /// the cancel button. Both are given by whoever pushes the popup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RejectReasonPopup : PopupPage
    {
        public static readonly BindableProperty RejectCommandProperty =
            BindableProperty.Create(nameof(RejectCommand), typeof(ICommand), typeof(RejectReasonPopup));

        public static readonly BindableProperty CancelCommandProperty =
            BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(RejectReasonPopup));

        public ICommand RejectCommand
        {
            get => (ICommand)GetValue(RejectCommandProperty);
            set => SetValue(RejectCommandProperty, value);
        }

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        public RejectReasonPopup()
        {
            InitializeComponent();
        }
    }
}
