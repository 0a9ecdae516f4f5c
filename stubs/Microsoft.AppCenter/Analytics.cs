// Stand-in for Microsoft.AppCenter.Analytics: an event tracked once the service is started is
// written to the trace log with its properties; before that it is dropped, as App Center does.
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics)))
            {
                return;
            }
            Trace.WriteLine($"AppCenter Analytics: event '{name}'{AppCenter.Describe(properties)}");
        }
    }
}
