// Stand-in for Syncfusion's card control (SfCardView), compiled into the Syncfusion.Cards.XForms
// assembly together with the app's own card part, as the pages' XAML names it. A plain
// Xamarin.Forms content view that holds the card's look as bindable properties; it draws nothing
// itself.
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    public enum IndicatorPosition
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// No property of this card uses this direction: this card cannot be swiped away, unlike
    /// Syncfusion's card, which can be dismissed by a swipe in the direction set.
    /// </summary>
    public enum DismissDirection
    {
        Left,
        Right
    }

    public class SfCardView : ContentView
    {
        public static readonly BindableProperty IndicatorColorProperty =
            BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfCardView), Color.Default);

        public static readonly BindableProperty IndicatorThicknessProperty =
            BindableProperty.Create(nameof(IndicatorThickness), typeof(double), typeof(SfCardView), 0d);

        public static readonly BindableProperty IndicatorPositionProperty =
            BindableProperty.Create(nameof(IndicatorPosition), typeof(IndicatorPosition), typeof(SfCardView), IndicatorPosition.Left);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfCardView), default(Thickness));

        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfCardView), false);

        public static readonly BindableProperty ShadowColorProperty =
            BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(SfCardView), Color.Default);

        public Color IndicatorColor
        {
            get => (Color)GetValue(IndicatorColorProperty);
            set => SetValue(IndicatorColorProperty, value);
        }

        public double IndicatorThickness
        {
            get => (double)GetValue(IndicatorThicknessProperty);
            set => SetValue(IndicatorThicknessProperty, value);
        }

        public IndicatorPosition IndicatorPosition
        {
            get => (IndicatorPosition)GetValue(IndicatorPositionProperty);
            set => SetValue(IndicatorPositionProperty, value);
        }

        public Thickness CornerRadius
        {
            get => (Thickness)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        public Color ShadowColor
        {
            get => (Color)GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }
    }
}
