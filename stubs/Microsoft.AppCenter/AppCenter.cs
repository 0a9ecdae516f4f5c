// Stand-in for Microsoft.AppCenter (the App Center SDK core): there is no App Center service here, so
// starting it only records the secret and the services started, and the user id is written to the
// trace log like everything the services are given.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<Type> StartedServices = new List<Type>();

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            StartedServices.AddRange(services);
            Trace.WriteLine($"AppCenter: started with '{appSecret}' for {string.Join(", ", services.Select(s => s.Name))}");
        }

        public static void SetUserId(string userId)
        {
            Trace.WriteLine($"AppCenter: user id '{userId}'");
        }

        internal static bool IsStarted(Type service)
        {
            return StartedServices.Contains(service);
        }

        internal static string Describe(IDictionary<string, string> properties)
        {
            return properties == null ? "" : " {" + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
        }
    }
}
