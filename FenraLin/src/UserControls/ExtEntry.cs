using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// An entry sized and set in the app font by option, as ExtLabel; unset options become FontL and
    /// Regular.
    /// </summary>
    public class ExtEntry : Entry
    {
        /// <summary>
        /// FontSize is the scale times the option's numeric value, as in ExtLabel.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(TextSizeOption), typeof(ExtEntry), TextSizeOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtEntry)bindable).FontSize = DeviceScaling.Scale * (int)newValue);

        public static readonly BindableProperty FontStyleProperty =
            BindableProperty.Create(nameof(FontStyle), typeof(FontStyleOption), typeof(ExtEntry), FontStyleOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtEntry)bindable).FontFamily = ExtFonts.Family((FontStyleOption)newValue));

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

        public ExtEntry()
        {
            // Must come before TextSize, whose handler multiplies by DeviceScaling.Scale.
            DeviceScaling.Init();
            // Changing from Undefined fires both handlers here; values from XAML are applied later
            // and win.
            TextSize = TextSizeOption.FontL;
            FontStyle = FontStyleOption.Regular;
        }
    }
}
