/*
 * Holds a card view together with flags for translation, scaling and fading, and whether to hide
 * it once dismissed; the constructor sets every value.
 */
namespace Syncfusion.XForms.Cards
{
    internal class AnimationArgs
    {
        /// <summary>
        /// HideOnDismissed is false when a caller passes only the three effect flags.
        /// </summary>
        internal AnimationArgs(SfCardView cardView, bool allowTranslation, bool allowScaling, bool allowFading, bool hideOnDismissed = false)
        {
            CardView = cardView;
            AllowTranslation = allowTranslation;
            AllowScaling = allowScaling;
            AllowFading = allowFading;
            HideOnDismissed = hideOnDismissed;
        }

        internal SfCardView CardView { get; set; }
        internal bool AllowTranslation { get; set; }
        internal bool AllowScaling { get; set; }
        internal bool AllowFading { get; set; }
        internal bool HideOnDismissed { get; set; }
    }
}
