/*
 * Empty bindable view model for the main tabbed page, holding no state.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.ViewModels
{
    public class MainTabbedPageViewModel : BindableBase
    {
  

        public MainTabbedPageViewModel()
        {

        }

    }
}
