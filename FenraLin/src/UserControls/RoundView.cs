/*
 * Derives the view's size and rounding from one Diameter value. A change requests that width and
 * height and a corner radius of half of it, and FillColor is copied into BackgroundColor.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace FenraLin.UserControls
{
    /// <summary>
    /// A filled circle Diameter wide, with the pancake's Border around it.
    /// </summary>
    public class RoundView : PancakeView
    {
        public static readonly BindableProperty DiameterProperty =
            BindableProperty.Create(nameof(Diameter), typeof(double), typeof(RoundView), 0d,
                propertyChanged: HandleDiameterChanged);

        /// <summary>
        /// This runs only on a change, so a FillColor left at Color.Default never touches
        /// BackgroundColor.
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(RoundView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((RoundView)bindable).BackgroundColor = (Color)newValue);

        public double Diameter
        {
            get => (double)GetValue(DiameterProperty);
            set => SetValue(DiameterProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        private static void HandleDiameterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RoundView)bindable;
            var diameter = (double)newValue;
            view.WidthRequest = diameter;
            view.HeightRequest = diameter;
            // A Diameter of 40 gives a 40 by 40 request with radius 20, so the rounded corners
            // meet.
            view.CornerRadius = diameter / 2;
        }
    }
}
