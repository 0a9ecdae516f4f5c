// Stand-in for XamEffects' EffectsConfig: ChildrenInputTransparent on a layout lets its children
// pass touches through to the layout, so the touch effect or tap command set on the layout gets them.
using Xamarin.Forms;

namespace XamEffects
{
    public static class EffectsConfig
    {
        public static readonly BindableProperty ChildrenInputTransparentProperty =
            BindableProperty.CreateAttached("ChildrenInputTransparent", typeof(bool), typeof(EffectsConfig), false,
                propertyChanged: OnChildrenInputTransparentChanged);

        public static bool GetChildrenInputTransparent(BindableObject view)
        {
            return (bool)view.GetValue(ChildrenInputTransparentProperty);
        }

        public static void SetChildrenInputTransparent(BindableObject view, bool value)
        {
            view.SetValue(ChildrenInputTransparentProperty, value);
        }

        private static void OnChildrenInputTransparentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Layout layout))
            {
                return;
            }
            layout.ChildAdded -= OnChildAdded;
            if ((bool)newValue)
            {
                layout.ChildAdded += OnChildAdded;
            }
            foreach (var child in layout.Children)
            {
                ((VisualElement)child).InputTransparent = (bool)newValue;
            }
        }

        private static void OnChildAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child)
            {
                child.InputTransparent = true;
            }
        }
    }
}
