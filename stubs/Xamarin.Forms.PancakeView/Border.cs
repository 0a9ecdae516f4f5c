// Stand-in for Xamarin.Forms.PancakeView's border settings (Border, and the BorderMarkup extension
// that builds one in XAML).
using System;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty ThicknessProperty =
            BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 0);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public int Thickness
        {
            get => (int)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
    }

    public class BorderMarkup : IMarkupExtension<Border>
    {
        public Color Color { get; set; } = Color.Default;

        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider)
        {
            return new Border { Color = Color, Thickness = Thickness };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
