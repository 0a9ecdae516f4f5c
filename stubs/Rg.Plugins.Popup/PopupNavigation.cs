// Stand-in for Rg.Plugins.Popup's PopupNavigation: a popup is shown by pushing it modally on the
// application's current main page and closed by popping it off again, so whatever shows the top
// modal page shows the popup. The popup stack is the popups among those modal pages, bottom first.
// Popups lie over the whole app rather than over one page, so those still open are shown again
// over a new main page (replacing it drops the modal pages).
// The page's appearing and disappearing animation hooks run around the push and the pop; nothing is
// animated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> _open = new List<PopupPage>();
        private Application _application;

        private PopupNavigation()
        {
        }

        public IReadOnlyList<PopupPage> PopupStack =>
            Navigation?.ModalStack.OfType<PopupPage>().ToList() ?? new List<PopupPage>();

        private static INavigation Navigation => Application.Current?.MainPage?.Navigation;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            KeepOverMainPage();
            _open.Add(page);
            await Navigation.PushModalAsync(page, animate);
            page.OnAppearingAnimationBegin();
            page.OnAppearingAnimationEnd();
        }

        public async Task PopAsync(bool animate = true)
        {
            var page = Navigation?.ModalStack.LastOrDefault() as PopupPage;
            if (page == null)
            {
                throw new InvalidOperationException("No popup is shown on top.");
            }
            page.OnDisappearingAnimationBegin();
            page.OnDisappearingAnimationEnd();
            await Navigation.PopModalAsync(animate);
        }

        private void KeepOverMainPage()
        {
            var application = Application.Current;
            if (application == _application)
            {
                return;
            }
            _application = application;
            _open.Clear();
            application.ModalPopped += (sender, e) =>
            {
                if (sender == _application)
                {
                    _open.Remove(e.Modal as PopupPage);
                }
            };
            application.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage) || sender != _application)
                {
                    return;
                }
                foreach (var popup in _open.Where(p => !Navigation.ModalStack.Contains(p)).ToList())
                {
                    // Still the child of the application, as modal pages are until popped.
                    popup.Parent = null;
                    await Navigation.PushModalAsync(popup, false);
                }
            };
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Any())
            {
                await PopAsync(animate);
            }
        }
    }
}
