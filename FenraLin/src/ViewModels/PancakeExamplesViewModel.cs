using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.ViewModels
{
    /// <summary>
    /// Binding context for the pancake examples page. It holds no state.
    /// </summary>
    public class PancakeExamplesViewModel : BindableBase
    {

        public PancakeExamplesViewModel()
        {
        }
    }
}
