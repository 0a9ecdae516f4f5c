using System;

namespace Syncfusion.XForms.Cards
{
    /// <summary>
    /// Provides information about the <see cref="SfCardView.VisibleCardIndexChanged" /> event.
    /// </summary>
    public class VisibleCardIndexChangedEventArgs : EventArgs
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
