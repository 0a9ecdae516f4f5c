// Stand-in for Prism.Forms: navigation by page names, with the navigation-aware calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates from the page shown: the top modal page, else Application.MainPage, followed down
    /// through the current page of navigation and tabbed pages. Pages are made by the container.
    /// OnNavigatedFrom and OnNavigatedTo go to the page left and the page reached, each followed
    /// down the same way. A page removed (also by the back button, outside this service) has its
    /// lifecycle calls made and is destroyed. Modal pages that navigation did not show (popups) are
    /// left alone, as a phone shows those outside the modal stack.
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        private static readonly Dictionary<string, Type> PageTypes = new Dictionary<string, Type>();

        private readonly Application _application;
        private readonly IResolver _resolver;
        private readonly HashSet<Page> _created = new HashSet<Page>();
        private readonly HashSet<Page> _replaced = new HashSet<Page>();
        private readonly Dictionary<Page, INavigationParameters> _leaving = new Dictionary<Page, INavigationParameters>();

        public PageNavigationService(Application application, IResolver resolver)
        {
            _application = application;
            _resolver = resolver;
            _application.ModalPopped += OnModalPopped;
        }

        internal static void RegisterPage(string name, Type pageType)
        {
            PageTypes[name] = pageType;
        }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            try
            {
                Track();
                // Unlike Prism, which also copies each segment's query values into the navigation
                // parameters and takes "../" segments as steps back, this stub reads a segment's
                // query only for createTab and looks up every segment as a registered page name.
                var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                var pageTypes = segments.Select(segment => PageType(segment.Split('?')[0])).ToList();
                if (pageTypes.Count == 0)
                {
                    throw new ArgumentException($"'{name}' names no page.", nameof(name));
                }
                var top = TopPage();
                var leaf = Chain(top).LastOrDefault();
                if (leaf != null && !CanNavigate(leaf, parameters))
                {
                    return new NavigationResult(new InvalidOperationException($"{leaf.GetType().Name} declined to navigate away."));
                }
                var absolute = name.StartsWith("/") || top == null;
                var oldMainPage = _application.MainPage;
                var oldModals = ModalStack().ToList();
                var created = new List<Page>();
                for (var index = 0; index < pageTypes.Count; index++)
                {
                    var page = CreatePage(pageTypes[index]);
                    // Prism also honours a selectedTab query value by making that tab current;
                    // this stub ignores it.
                    foreach (var tab in TabNames(segments[index]))
                    {
                        ((TabbedPage)page).Children.Add(CreatePage(PageType(tab)));
                    }
                    await InitializeAsync(page, parameters);
                    if (created.Count == 0 && absolute)
                    {
                        _application.MainPage = page;
                        _replaced.UnionWith(oldModals);
                        for (var i = 0; i < oldModals.Count; i++)
                        {
                            await page.Navigation.PopModalAsync(false);
                        }
                    }
                    else if (created.Count == 0)
                    {
                        await ShowAsync(leaf, page, useModalNavigation, animated);
                    }
                    else
                    {
                        await ShowAsync(created.Last(), page, null, false);
                    }
                    created.Add(page);
                }

                // Prism adds the navigation mode to the parameters before these calls; this stub
                // passes the parameters on unchanged.
                Call<INavigatedAware>(Chain(absolute ? top : leaf), a => a.OnNavigatedFrom(parameters));
                Call<INavigatedAware>(created.SelectMany(Chain).Distinct(), a => a.OnNavigatedTo(parameters));
                if (absolute && oldMainPage != null)
                {
                    foreach (var old in oldModals.Prepend(oldMainPage))
                    {
                        Destroy(old);
                    }
                }
                return new NavigationResult(null);
            }
            catch (Exception e)
            {
                return new NavigationResult(e);
            }
            finally
            {
                Track();
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            try
            {
                Track();
                var top = TopPage();
                var leaf = Chain(top).LastOrDefault();
                if (leaf == null)
                {
                    throw new InvalidOperationException("No page is shown.");
                }
                if (!CanNavigate(leaf, parameters))
                {
                    return new NavigationResult(new InvalidOperationException($"{leaf.GetType().Name} declined to navigate away."));
                }
                var navigationPage = useModalNavigation == true ? null : NavigationPageOf(leaf);
                if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    await RemoveAsync(navigationPage.CurrentPage, parameters, () => navigationPage.PopAsync(animated));
                }
                else if (ModalStack().Count > 0)
                {
                    await RemoveAsync(top, parameters, () => _application.MainPage.Navigation.PopModalAsync(animated));
                }
                else
                {
                    throw new InvalidOperationException("The page shown is the application's main page; there is nothing to go back to.");
                }
                return new NavigationResult(null);
            }
            catch (Exception e)
            {
                return new NavigationResult(e);
            }
        }

        public async Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            parameters = parameters ?? new NavigationParameters();
            try
            {
                Track();
                var leaf = Chain(TopPage()).LastOrDefault();
                var navigationPage = leaf == null ? null : NavigationPageOf(leaf);
                if (navigationPage == null)
                {
                    throw new InvalidOperationException("The page shown is not in a navigation page.");
                }
                if (!CanNavigate(leaf, parameters))
                {
                    return new NavigationResult(new InvalidOperationException($"{leaf.GetType().Name} declined to navigate away."));
                }
                if (navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    await RemoveAsync(navigationPage.CurrentPage, parameters, () => navigationPage.PopToRootAsync());
                }
                return new NavigationResult(null);
            }
            catch (Exception e)
            {
                return new NavigationResult(e);
            }
        }

        private static Type PageType(string name)
        {
            if (!PageTypes.TryGetValue(name, out var pageType))
            {
                throw new InvalidOperationException($"No page is registered for navigation under the name '{name}'.");
            }
            return pageType;
        }

        /// <summary>
        /// The pages a segment such as "MainTabbedPage?createTab=OverviewPage&amp;createTab=MenuPage"
        /// asks to be made as tabs of the tabbed page it names.
        /// </summary>
        private static IEnumerable<string> TabNames(string segment)
        {
            var query = segment.Split('?');
            return query.Length < 2 ? Enumerable.Empty<string>() : query[1].Split('&')
                .Select(pair => pair.Split('='))
                .Where(pair => pair.Length == 2 && pair[0] == "createTab")
                .Select(pair => pair[1]);
        }

        private Page CreatePage(Type pageType)
        {
            var page = (Page)_resolver.Resolve(pageType);
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            _created.UnionWith(Subtree(page));
            return page;
        }

        private async Task ShowAsync(Page from, Page page, bool? useModalNavigation, bool animated)
        {
            var navigationPage = from as NavigationPage ?? NavigationPageOf(from);
            if (useModalNavigation != true && !(page is NavigationPage) && navigationPage != null)
            {
                await navigationPage.PushAsync(page, animated);
            }
            else
            {
                await _application.MainPage.Navigation.PushModalAsync(page, animated);
            }
        }

        /// <summary>
        /// Runs a pop of the page; the pop events (OnPopped, OnPoppedToRoot, OnModalPopped) make
        /// the lifecycle calls with these parameters.
        /// </summary>
        private async Task RemoveAsync(Page page, INavigationParameters parameters, Func<Task> pop)
        {
            _leaving[page] = parameters;
            try
            {
                await pop();
            }
            finally
            {
                _leaving.Remove(page);
            }
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            Removed(new[] { e.Page }, ((NavigationPage)sender).CurrentPage);
        }

        private void OnPoppedToRoot(object sender, NavigationEventArgs e)
        {
            Removed(((PoppedToRootEventArgs)e).PoppedPages.ToList(), e.Page);
        }

        private void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (!_replaced.Remove(e.Modal) && _created.Contains(e.Modal))
            {
                Removed(new[] { e.Modal }, TopPage());
            }
        }

        /// <summary>The pages are in stack order; the last one is the page that was shown.</summary>
        private void Removed(IList<Page> pages, Page reached)
        {
            var left = pages.Last();
            if (!_leaving.TryGetValue(left, out var parameters))
            {
                parameters = new NavigationParameters();
            }
            _leaving.Remove(left);
            Call<INavigatedAware>(Chain(left), a => a.OnNavigatedFrom(parameters));
            Call<INavigatedAware>(Chain(reached), a => a.OnNavigatedTo(parameters));
            foreach (var page in pages)
            {
                Destroy(page);
            }
        }

        private void Destroy(Page page)
        {
            foreach (var p in Subtree(page).ToList())
            {
                // When Prism destroys a page, it also clears the page's behaviors and sets its
                // BindingContext to null; this stub only makes the IDestructible calls.
                Call<IDestructible>(new[] { p }, d => d.Destroy());
                _created.Remove(p);
            }
        }

        /// <summary>Follows the pop events of every navigation page on screen or in the modal stack.</summary>
        private void Track()
        {
            foreach (var navigationPage in ModalStack().Prepend(_application.MainPage).Where(p => p != null).SelectMany(Subtree).OfType<NavigationPage>())
            {
                navigationPage.Popped -= OnPopped;
                navigationPage.Popped += OnPopped;
                navigationPage.PoppedToRoot -= OnPoppedToRoot;
                navigationPage.PoppedToRoot += OnPoppedToRoot;
            }
        }

        private IReadOnlyList<Page> ModalStack()
        {
            return _application.MainPage?.Navigation.ModalStack ?? new List<Page>();
        }

        private Page TopPage()
        {
            var modals = ModalStack();
            return modals.Count > 0 ? modals[modals.Count - 1] : _application.MainPage;
        }

        private static bool CanNavigate(Page page, INavigationParameters parameters)
        {
            // Prism also awaits IConfirmNavigationAsync on the page and its view model; this stub
            // asks only IConfirmNavigation.
            return Targets(page).OfType<IConfirmNavigation>().All(c => c.CanNavigate(parameters));
        }

        private static async Task InitializeAsync(Page page, INavigationParameters parameters)
        {
            foreach (var p in Subtree(page))
            {
                Call<IInitialize>(new[] { p }, i => i.Initialize(parameters));
                foreach (var initialize in Targets(p).OfType<IInitializeAsync>())
                {
                    await initialize.InitializeAsync(parameters);
                }
            }
        }

        private static void Call<T>(IEnumerable<Page> pages, Action<T> action)
        {
            foreach (var target in pages.SelectMany(Targets).OfType<T>())
            {
                action(target);
            }
        }

        /// <summary>The page and its view model.</summary>
        private static IEnumerable<object> Targets(Page page)
        {
            yield return page;
            if (page.BindingContext != null && page.BindingContext != page)
            {
                yield return page.BindingContext;
            }
        }

        /// <summary>The page, then the current page of each navigation or tabbed page down from it.</summary>
        private static IEnumerable<Page> Chain(Page page)
        {
            while (page != null)
            {
                yield return page;
                page = page is NavigationPage navigationPage ? navigationPage.CurrentPage
                    : page is TabbedPage tabbedPage ? tabbedPage.CurrentPage
                    : null;
            }
        }

        /// <summary>The page and every page it holds: the stack of a navigation page, the tabs of a tabbed page.</summary>
        private static IEnumerable<Page> Subtree(Page page)
        {
            var children = page is NavigationPage navigationPage ? navigationPage.Navigation.NavigationStack
                : page is TabbedPage tabbedPage ? tabbedPage.Children
                : (IEnumerable<Page>)Array.Empty<Page>();
            return children.SelectMany(Subtree).Prepend(page);
        }

        private static NavigationPage NavigationPageOf(Page page)
        {
            for (var element = page.Parent; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                {
                    return navigationPage;
                }
            }
            return null;
        }
    }
}
