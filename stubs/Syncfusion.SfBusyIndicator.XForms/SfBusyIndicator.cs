// Stand-in for Syncfusion's SfBusyIndicator: a view that shows the app is busy while IsBusy is set.
// It draws nothing itself, so its animation, size and colour are only held as bindable properties.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    /// <summary>
    /// Ball is the only animation here, unlike Syncfusion's SfBusyIndicator, which offers many
    /// kinds of animation.
    /// </summary>
    public enum AnimationTypes
    {
        Ball
    }

    public class SfBusyIndicator : View
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), false);

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationTypes), typeof(SfBusyIndicator), AnimationTypes.Ball);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Color.Default);

        public static readonly BindableProperty ViewBoxWidthProperty =
            BindableProperty.Create(nameof(ViewBoxWidth), typeof(int), typeof(SfBusyIndicator), 0);

        public static readonly BindableProperty ViewBoxHeightProperty =
            BindableProperty.Create(nameof(ViewBoxHeight), typeof(int), typeof(SfBusyIndicator), 0);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public AnimationTypes AnimationType
        {
            get => (AnimationTypes)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public int ViewBoxWidth
        {
            get => (int)GetValue(ViewBoxWidthProperty);
            set => SetValue(ViewBoxWidthProperty, value);
        }

        public int ViewBoxHeight
        {
            get => (int)GetValue(ViewBoxHeightProperty);
            set => SetValue(ViewBoxHeightProperty, value);
        }
    }
}
