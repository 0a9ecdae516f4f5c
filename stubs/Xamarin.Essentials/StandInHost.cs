// Stands in for Xamarin.Essentials: the hooks through which the host plays the phone.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class StandInHost
    {
        private static NetworkAccess _networkAccess = NetworkAccess.Internet;

        /// <summary>
        /// The app's data folder; FileSystem.AppDataDirectory and CacheDirectory lie in it.
        /// </summary>
        public static string AppDataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FenraLin");

        /// <summary>
        /// Receives a browser, launcher or email request as one line of text.
        /// </summary>
        public static Action<string> Show { get; set; } = line => Console.Out.WriteLine(line);

        /// <summary>
        /// Answers a device prompt (file picker, camera, permission, location fix) with a line of
        /// text; null means cancelled or denied.
        /// </summary>
        public static Func<string, Task<string>> Ask { get; set; } = prompt => Task.FromResult<string>(null);

        public static Action<Action> BeginInvokeOnMainThread { get; set; } = action => action();

        public static Func<bool> IsMainThread { get; set; } = () => true;

        /// <summary>
        /// The network the phone has; setting another value raises Connectivity.ConnectivityChanged.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => _networkAccess;
            set
            {
                if (_networkAccess == value)
                    return;
                _networkAccess = value;
                Connectivity.OnConnectivityChanged(value);
            }
        }
    }
}
