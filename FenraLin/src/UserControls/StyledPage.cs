using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// The base of the app's pages; each page sets its own look in its XAML or code.
    /// </summary>
    public class StyledPage : ContentPage
    {
    }
}
