// Stand-in for Rg.Plugins.Popup's PopupPage: a content page shown over the current page through
// PopupNavigation. The back button and a click on the background (SendBackgroundClick, for the host
// that shows the page) close it through PopupNavigation, the latter unless
// CloseWhenBackgroundIsClicked is off or OnBackgroundClicked says otherwise.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked())
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        protected override bool OnBackButtonPressed()
        {
            PopupNavigation.Instance.PopAsync();
            return true;
        }

        protected internal virtual void OnAppearingAnimationBegin()
        {
        }

        protected internal virtual void OnAppearingAnimationEnd()
        {
        }

        protected internal virtual void OnDisappearingAnimationBegin()
        {
        }

        protected internal virtual void OnDisappearingAnimationEnd()
        {
        }
    }
}
