/*
 * A tappable button built from a content view whose bindable properties are pushed by change
 * handlers onto elements named in its XAML: Pancake for border, fill, shadow and active state,
 * Label for text and colour, and stackLayout for the tap command. Border and shadow are each
 * rebuilt whole from the new value plus the current value of their partner property, so thickness
 * and colour, or opacity and colour, stay in step. Taps go through XamEffects commands attached to
 * stackLayout: by default a command that raises Tapped, replaced once Command is set.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

using XamEffects;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtButton : ContentView
    {
        /// <summary>
        /// Change handlers fire only when a value differs from the current one, so a default
        /// declared here is not pushed onto Pancake or Label by its handler.
        /// </summary>
        public static BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(ExtButton), 1, BindingMode.TwoWay,
                propertyChanged: HandleBorderThicknessChanged);

        public static BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtButton), Color.Black, BindingMode.TwoWay,
                propertyChanged: HandleBorderColorPropertyChanged);

        public static BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(ExtButton), Color.White, BindingMode.TwoWay,
                propertyChanged: HandleFillColorChanged);

        public static BindableProperty ShadowColorProperty =
            BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ExtButton), Color.Black, BindingMode.TwoWay,
                propertyChanged: HandleShadowColorChanged);

        public static BindableProperty ShadowOpacityProperty =
            BindableProperty.Create(nameof(ShadowOpacity), typeof(float), typeof(ExtButton), 1f, BindingMode.TwoWay,
                propertyChanged: HandleShadowOpacityChanged);

        /// <summary>
        /// Text uses OneWay, unlike the TwoWay colour and border properties; its empty default
        /// leaves the Label untouched until a value is set.
        /// </summary>
        public static BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ExtButton), "", BindingMode.OneWay,
                propertyChanged: HandleTextChanged);

        public static BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ExtButton), Color.Black, BindingMode.TwoWay,
                propertyChanged: HandleTextColorChanged);

        public static BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ExtButton), null, BindingMode.TwoWay,
                propertyChanged: HandleCommandChanged);

        public static BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ExtButton), null,
                BindingMode.TwoWay, propertyChanged: HandleCommandParameterChanged);

        public static BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ExtButton), true, BindingMode.OneWay, propertyChanged: IsActiveChanged);

        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public int BorderThickness
        {
            get => (int) GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color FillColor
        {
            get => (Color) GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color) GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color ShadowColor
        {
            get => (Color) GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

        public float ShadowOpacity
        {
            get => (float) GetValue(ShadowOpacityProperty);
            set => SetValue(ShadowOpacityProperty, value);
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color) GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public event System.EventHandler Tapped;

        /// <summary>
        /// False makes Pancake input-transparent and half opaque; true restores full opacity. By
        /// the time this runs IsActive already holds newvalue, so both lines agree.
        /// </summary>
        private static void IsActiveChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ExtButton paintButton)) return;
            paintButton.Pancake.InputTransparent = !(bool) newvalue;
            paintButton.Pancake.Opacity = paintButton.IsActive ? 1 : 0.5;
        }

        private static void HandleCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ExtButton paintButton)) return;
            // Re-setting Command to the value it already holds does not fire this handler again.
            // Attaching it to stackLayout replaces the constructor's Tapped-raising command, so
            // once a Command is set, taps run it instead of raising Tapped.
            paintButton.Command = newvalue as ICommand;
            Commands.SetTap(paintButton.stackLayout, paintButton.Command); //互动拓展
        }

        /// <summary>
        /// The parameter is attached separately to stackLayout and accompanies whichever tap
        /// command is attached there.
        /// </summary>
        private static void HandleCommandParameterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ExtButton paintButton)) return;
            paintButton.CommandParameter = newvalue;
            Commands.SetTapParameter(paintButton.stackLayout, paintButton.CommandParameter); //互动拓展
        }

        /// <summary>
        /// Border is replaced as a whole, so the current BorderColor is copied in alongside the new
        /// thickness; the border colour handler does the mirror image.
        /// </summary>
        private static void HandleBorderThicknessChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ExtButton paintButton)
                paintButton.Pancake.Border = new Border
                {
                    Color = paintButton.BorderColor,
                    Thickness = (int) newvalue
                };
        }

        private static void HandleBorderColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ExtButton paintButton)
                paintButton.Pancake.Border = new Border
                {
                    Color = (Color) newvalue,
                    Thickness = paintButton.BorderThickness
                };
        }

        private static void HandleFillColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ExtButton paintButton)
                paintButton.Pancake.BackgroundColor = (Color) newvalue;
        }

        /// <summary>
        /// As with the border, a new DropShadow combines the new opacity with the current
        /// ShadowColor; opacity 0.3 with a red ShadowColor yields a 0.3 red shadow.
        /// </summary>
        private static void HandleShadowOpacityChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ExtButton paintButton)
                paintButton.Pancake.Shadow = new DropShadow
                    { Opacity = (float) newvalue, Color = paintButton.ShadowColor };
        }

        /// <summary>
        /// Mirror of the opacity handler: keeps ShadowOpacity and swaps in the new colour.
        /// </summary>
        private static void HandleShadowColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ExtButton paintButton)
                paintButton.Pancake.Shadow = new DropShadow
                    { Opacity = paintButton.ShadowOpacity, Color = (Color) newvalue };
        }

        private static void HandleTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // A null value casts cleanly and clears the label text.
            if (bindable is ExtButton paintButton) paintButton.Label.Text = (string) newvalue;
        }

        /// <summary>
        /// Both assignments store the same colour, since TextColor already holds newvalue when this
        /// runs.
        /// </summary>
        private static void HandleTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ExtButton paintButton)) return;
            paintButton.Label.TextColor = (Color) newvalue;
            paintButton.Label.TextColor = paintButton.TextColor;
        }

        public ExtButton()
        {
            // InitializeComponent must run first because it creates stackLayout, Pancake and
            // Label, which every handler and the tap setup use.
            this.InitializeComponent();
            // Tapped is raised with this control as sender and null event arguments, so handlers
            // must not dereference the args.
            Commands.SetTap(this.stackLayout, new Command(() => { Tapped?.Invoke(this, null); }));//互动拓展绑定事件
        }
    }
}
