/*
 * Code-behind whose constructor builds the page from its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CameraPermissionsPage
  {
    public CameraPermissionsPage()
    {
      // Named XAML elements stay null until this call runs.
      InitializeComponent();
    }
  }
}
