// Stand-in for Prism.Forms: the interfaces through which pages and view models take part in
// navigation. Navigation calls each of them on the page and on its BindingContext.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>Called once on a page made by navigation, before it is shown.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Awaited once on a page made by navigation, after IInitialize and before it is shown.</summary>
    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    /// <summary>Asked before navigating away from the page shown; false cancels the navigation.</summary>
    public interface IConfirmNavigation
    {
        bool CanNavigate(INavigationParameters parameters);
    }

    /// <summary>Called when the page is removed for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
