// Stand-in for the Xamarin Community Toolkit's Expander: a header that is always shown above content
// that is shown only while the expander is expanded. Header and content are the expander's children,
// so bindings inside them find the expander as an ancestor. It does not animate.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).Replace((View)oldValue, (View)newValue, 0));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).Replace((View)oldValue, (View)newValue, 1));

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).ShowContent());

        public Expander()
        {
            Spacing = 0;
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Measures the expander again, for content whose size changed while it was shown.
        /// </summary>
        public void ForceUpdateSize()
        {
            InvalidateLayout();
        }

        private void Replace(View oldView, View newView, int index)
        {
            if (oldView != null)
            {
                Children.Remove(oldView);
            }
            if (newView != null)
            {
                Children.Insert(index == 1 && Header == null ? 0 : index, newView);
            }
            ShowContent();
        }

        private void ShowContent()
        {
            if (Content != null)
            {
                Content.IsVisible = IsExpanded;
            }
        }
    }
}
