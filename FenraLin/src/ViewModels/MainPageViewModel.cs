/*
 * Page view model for the main page; it adds nothing to its base and only passes the connectivity
 * service on to it.
 */
using FenraLin.UserControls;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using System.Timers;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class MainPageViewModel : PageViewModelBase
    {
        public MainPageViewModel(IConnectivity connectivity) : base(connectivity)
        {
        }
    }
}
