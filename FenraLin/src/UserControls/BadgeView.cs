using System;
using Xamarin.Forms;

namespace FenraLin.UserControls
{
    /// <summary>
    /// A round button: Text centred in a RoundView; a tap raises Clicked.
    /// </summary>
    public class BadgeView : RoundView
    {
        /// <summary>
        /// Each change is copied onto the inner label, which is never bound itself. Until a
        /// property is first set, the label keeps its own defaults.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._label.Text = (string)newValue);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BadgeView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._label.TextColor = (Color)newValue);

        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(TextSizeOption), typeof(BadgeView), TextSizeOption.Undefined,
                propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._label.TextSize = (TextSizeOption)newValue);

        /// <summary>
        /// Field initialisers run before the constructor, so the label exists before any property
        /// callback can reach it.
        /// </summary>
        private readonly ExtLabel _label = new ExtLabel
        {
            AlignStyle = AlignStyleOption.Center,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        public event EventHandler Clicked;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public TextSizeOption TextSize
        {
            get => (TextSizeOption)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public BadgeView()
        {
            Content = _label;
            var tap = new TapGestureRecognizer();
            // Subscribers always receive this badge as sender, not the gesture recogniser.
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
