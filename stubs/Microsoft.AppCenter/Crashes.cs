// Stand-in for Microsoft.AppCenter.Crashes: an error tracked once the service is started is written
// to the trace log with its properties and stack trace; before that it is dropped, as App Center does.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Crashes)))
            {
                return;
            }
            Trace.WriteLine($"AppCenter Crashes: error{AppCenter.Describe(properties)} {exception}");
        }
    }
}
