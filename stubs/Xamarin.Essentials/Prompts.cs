// Stands in for Xamarin.Essentials: the file and photo pickers, the camera, permissions and the
// location fix, which are devices; each asks the host, whose answer of null means cancelled or
// denied.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A file the host named by its path.
    /// </summary>
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));

        internal static async Task<FileResult> Ask(string prompt)
        {
            var path = await StandInHost.Ask(prompt).ConfigureAwait(false);
            return string.IsNullOrEmpty(path) ? null : new FileResult(path);
        }
    }

    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
        {
            FileTypes = fileTypes;
        }

        internal IDictionary<DevicePlatform, IEnumerable<string>> FileTypes { get; }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options)
        {
            var types = options?.FileTypes?.FileTypes.Values.SelectMany(t => t).Distinct() ?? Enumerable.Empty<string>();
            return FileResult.Ask($"File picker \"{options?.PickerTitle}\" ({string.Join(", ", types)}): path of a file");
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => FileResult.Ask("Photo library: path of a photo");

        public static Task<FileResult> CapturePhotoAsync() => FileResult.Ask("Camera: path of a photo");
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        private static readonly Dictionary<Type, PermissionStatus> Answers = new Dictionary<Type, PermissionStatus>();

        /// <summary>
        /// The answer the host gave to the last request, or Unknown before any request.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Answers)
            {
                return Task.FromResult(Answers.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Unknown);
            }
        }

        /// <summary>
        /// The host answers with a status name such as Granted; no answer, or one that names no
        /// status, is Denied. The answer is kept, as the phone keeps it.
        /// </summary>
        public static async Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var answer = await StandInHost.Ask($"Permission {typeof(TPermission).Name}: Granted or Denied").ConfigureAwait(false);
            var status = Enum.TryParse(answer, true, out PermissionStatus parsed) ? parsed : PermissionStatus.Denied;
            lock (Answers)
            {
                Answers[typeof(TPermission)] = status;
            }
            return status;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// Medium is the only accuracy here. Xamarin.Essentials offers a range from Lowest to Best,
    /// along with Default.
    /// </summary>
    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        /// <summary>
        /// The timeout is dropped here, unlike Xamarin.Essentials, whose request keeps it as
        /// Timeout. The host's answer is awaited for as long as the host takes.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}

namespace Xamarin.Essentials.Interfaces
{
    /// <summary>
    /// This interface is empty here, while the IAppInfo in Xamarin.Essentials.Interfaces carries
    /// the app's name, package and version.
    /// </summary>
    public interface IAppInfo
    {
    }

    public interface ISecureStorage
    {
        Task<string> GetAsync(string key);

        Task SetAsync(string key, string value);
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public interface IGeolocation
    {
        Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken);
    }
}

namespace Xamarin.Essentials.Implementation
{
    using Xamarin.Essentials.Interfaces;

    public class AppInfoImplementation : IAppInfo
    {
    }

    public class SecureStorageImplementation : ISecureStorage
    {
        public Task<string> GetAsync(string key) => SecureStorage.GetAsync(key);

        public Task SetAsync(string key, string value) => SecureStorage.SetAsync(key, value);
    }

    public class ConnectivityImplementation : IConnectivity
    {
        public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add => Connectivity.ConnectivityChanged += value;
            remove => Connectivity.ConnectivityChanged -= value;
        }
    }

    /// <summary>
    /// The host answers a location request with "latitude,longitude"; no answer gives no location.
    /// </summary>
    public class GeolocationImplementation : IGeolocation
    {
        public async Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            var answer = await StandInHost.Ask($"Location fix ({request.DesiredAccuracy}): latitude,longitude").ConfigureAwait(false);
            // The token is checked only after the host has answered, so cancelling does not cut
            // the wait short. A cancelled request still throws once the answer comes.
            cancelToken.ThrowIfCancellationRequested();
            var parts = answer?.Split(',');
            if (parts == null || parts.Length != 2)
                return null;
            return new Location(
                double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }
    }
}
