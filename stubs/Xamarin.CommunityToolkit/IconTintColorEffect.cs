// Stand-in for the Xamarin Community Toolkit's IconTintColorEffect: the colour an image or image
// button's icon is tinted with. Nothing is drawn here, so the colour is only held on the view.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject element)
        {
            return (Color)element.GetValue(TintColorProperty);
        }

        public static void SetTintColor(BindableObject element, Color value)
        {
            element.SetValue(TintColorProperty, value);
        }
    }
}
