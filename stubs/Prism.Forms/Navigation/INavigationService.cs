// Stand-in for Prism.Forms: the navigation service the view models and helpers are given.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// Navigates to a path of registered page names. A path that starts with "/" replaces
        /// Application.MainPage; otherwise the first page is pushed onto the navigation page of the
        /// page shown, or shown modally when useModalNavigation is true, when there is no
        /// navigation page or when the page is a navigation page itself. Each further page is
        /// pushed into the page before it if that is a navigation page, else in the same way.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>Pops the page shown from its navigation page, else pops the top modal page.</summary>
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>Pops the navigation page of the page shown to its root page.</summary>
        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    /// <summary>The outcome of a navigation; a failure is reported here, not thrown.</summary>
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception)
        {
            Success = exception == null;
            Exception = exception;
        }

        public bool Success { get; }

        public Exception Exception { get; }
    }
}
