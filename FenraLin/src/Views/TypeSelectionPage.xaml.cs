/*
 * Code-behind for a XAML page compiled ahead of time; its constructor only loads the markup.
 */
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TypeSelectionPage
    {
        public TypeSelectionPage()
        {
            InitializeComponent();
        }
    }
}
