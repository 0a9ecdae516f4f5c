using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// An editor sized and set in the app font by option, as ExtEntry. DisableAutoScroll asks the
    /// native editor not to scroll the page to the caret while typing.
    /// </summary>
    public class ExtEditor : Editor
    {
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(TextSizeOption), typeof(ExtEditor), TextSizeOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtEditor)bindable).FontSize = DeviceScaling.Scale * (int)newValue);

        public static readonly BindableProperty FontStyleProperty =
            BindableProperty.Create(nameof(FontStyle), typeof(FontStyleOption), typeof(ExtEditor), FontStyleOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtEditor)bindable).FontFamily = ExtFonts.Family((FontStyleOption)newValue));

        /// <summary>
        /// No change handler, so setting it changes nothing in this class itself.
        /// </summary>
        public static readonly BindableProperty DisableAutoScrollProperty =
            BindableProperty.Create(nameof(DisableAutoScroll), typeof(bool), typeof(ExtEditor), false);

        public TextSizeOption TextSize
        {
            get => (TextSizeOption)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public FontStyleOption FontStyle
        {
            get => (FontStyleOption)GetValue(FontStyleProperty);
            set => SetValue(FontStyleProperty, value);
        }

        public bool DisableAutoScroll
        {
            get => (bool)GetValue(DisableAutoScrollProperty);
            set => SetValue(DisableAutoScrollProperty, value);
        }

        public ExtEditor()
        {
            // Init runs before TextSize is set, because the size handler reads
            // DeviceScaling.Scale.
            DeviceScaling.Init();
            // Leaving the Undefined default fires the handlers, so size and font apply at
            // construction; XAML values set afterwards replace them.
            TextSize = TextSizeOption.FontL;
            FontStyle = FontStyleOption.Regular;
        }
    }
}
