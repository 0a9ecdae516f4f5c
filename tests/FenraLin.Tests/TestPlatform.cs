using System;
using Xamarin.Forms.Platform.ConsoleHost;

namespace FenraLin.Tests
{
    /// <summary>
    /// Starts Xamarin.Forms on the phone's stand-in, as the host does.
    /// </summary>
    public static class TestPlatform
    {
        public static void Init()
        {
            // The Android head is loaded before Xamarin.Forms first looks for its dependencies,
            // as on the phone, so its DependencyService registrations are found.
            GC.KeepAlive(typeof(FenraLin.Android.AndroidInitializer).Assembly);
            ConsolePlatform.Init();
        }
    }
}
