using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// The navigation page the app navigates through ("StyledNavigationPage/LoginPage"); navigation
    /// makes it without a root page and pushes the named pages onto it.
    /// </summary>
    public class StyledNavigationPage : NavigationPage
    {
    }
}
