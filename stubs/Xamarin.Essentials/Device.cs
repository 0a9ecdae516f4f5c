// Stands in for Xamarin.Essentials: the main thread, the app's folders, the platform and the
// network, as the host sets them.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => StandInHost.IsMainThread();

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                StandInHost.BeginInvokeOnMainThread(action);
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Directory.CreateDirectory(StandInHost.AppDataDirectory).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(StandInHost.AppDataDirectory, "cache")).FullName;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform macOS { get; } = new DevicePlatform("macOS");

        public static DevicePlatform tvOS { get; } = new DevicePlatform("tvOS");

        public static DevicePlatform watchOS { get; } = new DevicePlatform("watchOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? "Unknown";
    }

    /// <summary>
    /// The host is no phone, so the platform is Unknown.
    /// </summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Unknown;
    }

    /// <summary>
    /// Xamarin.Essentials also has Unknown, Local and ConstrainedInternet, and Unknown comes first
    /// there. Here there are only these two values, so an unset NetworkAccess reads None rather
    /// than Unknown.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => StandInHost.NetworkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void OnConnectivityChanged(NetworkAccess access)
        {
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
