using Syncfusion.XForms.Core;

namespace Syncfusion.XForms.Cards
{
    /// <summary>
    /// Provides information about the <see cref="SfCardView.VisibleCardIndexChanging" /> event.
    /// </summary>
    public class VisibleCardIndexChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Gets the previously displayed card view.
        /// </summary>
        public SfCardView OldCard { get; internal set; }

        /// <summary>
        /// Gets the currently displayed card view.
        /// </summary>
        public SfCardView NewCard { get; internal set; }
    }
}
