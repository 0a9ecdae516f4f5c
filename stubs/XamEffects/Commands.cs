// Stand-in for XamEffects' Commands (the Tap command and its parameter set on any view): the native
// touch effect is replaced by a Xamarin.Forms tap gesture on the view, so a tap on the view runs the
// command with its parameter as any tap gesture does.
using System.Windows.Input;
using Xamarin.Forms;

namespace XamEffects
{
    public static class Commands
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(Commands), null,
                propertyChanged: (bindable, oldValue, newValue) => TapOf(bindable).Command = (ICommand)newValue);

        public static readonly BindableProperty TapParameterProperty =
            BindableProperty.CreateAttached("TapParameter", typeof(object), typeof(Commands), null,
                propertyChanged: (bindable, oldValue, newValue) => TapOf(bindable).CommandParameter = newValue);

        private static readonly BindableProperty GestureProperty =
            BindableProperty.CreateAttached("Gesture", typeof(TapGestureRecognizer), typeof(Commands), null);

        public static void SetTap(BindableObject view, ICommand value)
        {
            view.SetValue(TapProperty, value);
        }

        public static void SetTapParameter(BindableObject view, object value)
        {
            view.SetValue(TapParameterProperty, value);
        }

        private static TapGestureRecognizer TapOf(BindableObject bindable)
        {
            var tap = (TapGestureRecognizer)bindable.GetValue(GestureProperty);
            if (tap == null)
            {
                tap = new TapGestureRecognizer();
                ((View)bindable).GestureRecognizers.Add(tap);
                bindable.SetValue(GestureProperty, tap);
            }
            return tap;
        }
    }
}
