using Syncfusion.XForms.Core;
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    /// <summary>
    /// Provides information about the <see cref="SfCardView.Dismissing" /> event.
    /// </summary>
    public class DismissingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Gets the dismiss direction.
        /// </summary>
        public DismissDirection DismissDirection { get; internal set; }
    }
}
