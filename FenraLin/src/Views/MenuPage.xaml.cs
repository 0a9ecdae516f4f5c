/*
 * Builds the menu page from compiled XAML and gives it an icon.
 */
using FenraLin.UserControls;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : StyledPage
	{
		public MenuPage()
		{
			InitializeComponent();
			// Set after InitializeComponent, so it overrides any icon the XAML sets.
			IconImageSource = "menu";
		}
	}
}
