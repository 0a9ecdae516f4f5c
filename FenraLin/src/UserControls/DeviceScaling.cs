/*
 * Combines constant platform and idiom factors into one multiplier, kept in the public static
 * Scale, which text controls multiply their size options by after calling Init.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraLin.UserControls
{
    public static class DeviceScaling
    {
        private const double GlobalScale  = 1;
        private const double AndroidScale = 1;
        private const double iOSScale     = 1;
        private const double PhoneScale   = 1;
        private const double TabletScale  = 2;

        public static double Scale = double.Epsilon;

        internal static double GetPlatformScale()     => Device.RuntimePlatform == Device.iOS ? iOSScale : AndroidScale;
        internal static double GetIdiomeScale() => Device.Idiom == TargetIdiom.Tablet ? TabletScale : PhoneScale;

        /// <summary>
        /// Initializes Sets the sizes for the current Device
        /// </summary>
        public static void Init()
        {
            // Scale starts at double.Epsilon, so this test passes on the first call and after any
            // computed product; an iOS tablet gives 1 × 1 × 2 = 2.
            if (System.Math.Abs(Scale) >= double.Epsilon)
                Scale = GlobalScale * GetPlatformScale() * GetIdiomeScale();
        }
    }
}
