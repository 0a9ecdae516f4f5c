/*
 * Holds fixed animation values as constants in nested classes, one for the login page and one for
 * the floating action buttons, read as AnimationData.LoginPage.DropDownDuration with no instance
 * or shared state.
 */
namespace FenraLin.Views
{
    public class AnimationData
    {
        public const int FrameRate = 16;

        public class LoginPage
        {
            public const float StartPositionY = -250;
            public const float EndPositionXy = 0;
            public const uint DropDownDuration = 1000;
            public const uint CompressionDuration = 350;
            /// <summary>
            /// The compressed value of 8 is one eighth of the decompressed 64.
            /// </summary>
            public const uint CompressedThickness = 8;
            public const uint DecompressedThickness = 64;
        }

        /// <summary>
        /// Animations for double FAB and single inventory FAB
        /// </summary>
        public class FabData
        {
            /// <summary>
            /// Pressing shrinks a button to 90 percent, release restores 1.0, and a click enlarges
            /// it to 120 percent.
            /// </summary>
            public const double ScaleOnPressed = 0.9;
            public const double ScaleOnRelease = 1.0;
            public const double ScaleOnClicked = 1.2;
            public const double BoxCoverFadeIn = 0.5;
            public const double BoxCoverFadeOut = 0.0;
            public const double ButtonPaneFadeIn = 1.0;
            public const double ButtonPaneFadeOut = 0.0;
            public const uint BoxCoverFadeDuration = 250;
            public const uint ButtonPaneFadeDuration = 350;
            public const uint FabButtonScaleDuration = 250;
            /// <summary>
            /// Fade-in takes 2000, eight times the 250 fade-out.
            /// </summary>
            public const uint FabButtonFadeInDuration = 2000;
            public const uint FabButtonFadeOutDuration = 250;
        }
    }
}
