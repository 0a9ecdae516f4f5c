// Stand-in for Syncfusion.Core.XForms: the cancellable event arguments its controls raise.
using System;

namespace Syncfusion.XForms.Core
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
