/*
 * Tabbed page whose tabs sit at the bottom on Android.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;


namespace FenraLin.Views
{
	public partial class MainTabbedPage : Xamarin.Forms.TabbedPage
	{
		public MainTabbedPage()
		{
			// Set before InitializeComponent adds the tabs, because Android rejects changing
			// placement afterwards.
			On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

			InitializeComponent();
		}
	}
}
