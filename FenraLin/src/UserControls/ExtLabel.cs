using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// A label sized, set in the app font and aligned by option: TextSize (points times the device
    /// scale), FontStyle and AlignStyle. Unset options become FontM and Regular.
    /// </summary>
    public class ExtLabel : Label
    {
        /// <summary>
        /// Setting TextSize back to Undefined passes its numeric value to the multiplication like
        /// any other option.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(TextSizeOption), typeof(ExtLabel), TextSizeOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtLabel)bindable).FontSize = DeviceScaling.Scale * (int)newValue);

        public static readonly BindableProperty FontStyleProperty =
            BindableProperty.Create(nameof(FontStyle), typeof(FontStyleOption), typeof(ExtLabel), FontStyleOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((ExtLabel)bindable).FontFamily = ExtFonts.Family((FontStyleOption)newValue));

        /// <summary>
        /// Not set in the constructor, so the handler first runs when AlignStyle is assigned; until
        /// then the Label's own alignment stays.
        /// </summary>
        public static readonly BindableProperty AlignStyleProperty =
            BindableProperty.Create(nameof(AlignStyle), typeof(AlignStyleOption), typeof(ExtLabel), AlignStyleOption.Undefined,
                propertyChanged: HandleAlignStyleChanged);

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

        public AlignStyleOption AlignStyle
        {
            get => (AlignStyleOption)GetValue(AlignStyleProperty);
            set => SetValue(AlignStyleProperty, value);
        }

        public ExtLabel()
        {
            DeviceScaling.Init();
            // FontM here, where ExtEntry and ExtEditor use FontL.
            TextSize = TextSizeOption.FontM;
            FontStyle = FontStyleOption.Regular;
        }

        private static void HandleAlignStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Direct cast; the property is registered only on ExtLabel.
            var label = (ExtLabel)bindable;
            switch ((AlignStyleOption)newValue)
            {
                case AlignStyleOption.Right:
                    // End follows FlowDirection, so Right lands on the left in a right-to-left
                    // layout.
                    label.HorizontalTextAlignment = TextAlignment.End;
                    break;
                case AlignStyleOption.Center:
                    label.HorizontalTextAlignment = TextAlignment.Center;
                    break;
                default:
                    // Undefined and any other option give Start.
                    label.HorizontalTextAlignment = TextAlignment.Start;
                    break;
            }
        }
    }
}
