// Stand-in for Rg.Plugins.Popup's PopupNavigation: a popup is shown by pushing it modally on the
// application's current main page and closed by popping it off again, so whatever shows the top
// modal page shows the popup. The popup stack is the popups among those modal pages, bottom first.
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

        private PopupNavigation()
        {
        }

        public IReadOnlyList<PopupPage> PopupStack =>
            Navigation?.ModalStack.OfType<PopupPage>().ToList() ?? new List<PopupPage>();

        private static INavigation Navigation => Application.Current?.MainPage?.Navigation;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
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

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Any())
            {
                await PopAsync(animate);
            }
        }
    }
}
