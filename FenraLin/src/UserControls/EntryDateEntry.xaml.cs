/*
 * A date picker whose font size and family come from two bindable enum options. The size option is
 * multiplied by the shared DeviceScaling.Scale, and the style option picks a named font family.
 * The constructor sets up the scale before anything else. It then replaces Undefined options with
 * defaults, so each change handler has run by the end of construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls
{
    public partial class ExtDateEntry : DatePicker
    {
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(TextSizeOption), typeof(ExtDateEntry), TextSizeOption.Undefined,
                BindingMode.TwoWay,
                propertyChanged: HandleTextSizeChanged);

        /// <summary>
        /// Uses the enum's underlying integer as a point size: with Scale 2 and an option whose
        /// value is 16, FontSize becomes 32. Scale must already be set, which the constructor's
        /// Init call ensures.
        /// </summary>
        private static void HandleTextSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExtDateEntry)bindable).FontSize = DeviceScaling.Scale * (int)newValue;
        }

        public TextSizeOption TextSize
        {
            get => (TextSizeOption)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public static readonly BindableProperty FontStyleProperty =
            BindableProperty.Create(nameof(FontStyle), typeof(FontStyleOption), typeof(ExtDateEntry),
                FontStyleOption.Undefined,
                BindingMode.TwoWay,
                propertyChanged: HandleFontStyleChanged);
        /// <summary>
        /// Maps each style to a font family name; Regular, Undefined and any other value fall
        /// through to the regular face.
        /// </summary>
        private static void HandleFontStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExtDateEntry) bindable;
            var fontStyle = (FontStyleOption) newValue;
            switch (fontStyle)
            {
                case FontStyleOption.Light:
                    {
                        view.FontFamily = "GalbemexLight";
                        break;
                    }
                case FontStyleOption.Italic:
                    {
                        view.FontFamily = "GalbemexItalic";
                        break;
                    }
                case FontStyleOption.Bold:
                    {
                        view.FontFamily = "GalbemexBold";
                        break;
                    }
                case FontStyleOption.SemiBold:
                    {
                        view.FontFamily = "GalbemexSemiBold";
                        break;
                    }
                case FontStyleOption.ExtraBold:
                    {
                        view.FontFamily = "GalbemexExtraBold";
                        break;
                    }
                default:
                    {
                        view.FontFamily = "GalbemexRegular";
                        break;
                    }
            }
        }

        public FontStyleOption FontStyle
        {
            get => (FontStyleOption)GetValue(FontStyleProperty);
            set => SetValue(FontStyleProperty, value);
        }

        public ExtDateEntry()
        {
            DeviceScaling.Init();
            this.InitializeComponent();
            // Defaults are applied after InitializeComponent so that values set by the control's
            // own XAML are kept; moving from Undefined to a real option triggers the change
            // handler.
            if (TextSize == TextSizeOption.Undefined)
                TextSize = TextSizeOption.FontL;
            if (FontStyle == FontStyleOption.Undefined)
                FontStyle = FontStyleOption.Regular;
        }
    }
}
