using System;
using Syncfusion.XForms.Core;
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    /// <summary>
    /// Provides information about the <see cref="SfCardView.Dismissed"/> event.
    /// </summary>
    public class DismissedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the dismiss direction.
        /// </summary>
        public DismissDirection DismissDirection { get; internal set; }
    }
}
