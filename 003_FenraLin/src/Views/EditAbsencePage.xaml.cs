using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class EditAbsencePage : UserControls.StyledPage
    {
        public EditAbsencePage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
