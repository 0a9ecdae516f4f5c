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
            ConsolePlatform.Init();
        }
    }
}
