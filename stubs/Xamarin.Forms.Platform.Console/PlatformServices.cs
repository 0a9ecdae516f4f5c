// Stand-in for the Android platform services Xamarin.Forms asks for (Forms.AndroidPlatformServices,
// the Android DeviceInfo, AndroidTicker, ResourcesProvider and Deserializer): the platform is
// "Android" on a phone, work and timers run on the console main thread, and there is no native view
// to measure or draw.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.ConsoleHost
{
    sealed class ConsolePlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !ConsolePlatform.IsMainThread;

        /// <summary>
        /// Always Light, whereas Android reports Dark when the phone's night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ConsolePlatform.Post(action);

        public Ticker CreateTicker() => new ConsoleTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>The sizes the Android platform falls back to when the theme gives none.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    if (typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType))
                        return 18;
                    return typeof(Label).IsAssignableFrom(targetElementType) ? 12 : 14;
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                case NamedSize.Header:
                    return 14;
                case NamedSize.Large:
                    return 18;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        /// <summary>Android's named system colours do not exist here.</summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("The console shows no images, so none are downloaded.");

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("The console shows no images, so it keeps no image cache.");

        /// <summary>
        /// Android would start an activity to open the address; here it only appears as a notice on
        /// the console screen.
        /// </summary>
        public void OpenUriAction(Uri uri) => ConsoleScreen.Current?.Show($"open {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback) => ConsolePlatform.StartTimer(interval, callback);

        public void QuitApplication() => ConsoleScreen.Current?.Quit();

        /// <summary>There is no native view to measure.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(Size.Zero);
    }

    /// <summary>A phone held upright: 1080 x 1920 pixels at 3 pixels a unit.</summary>
    sealed class ConsoleDeviceInfo : DeviceInfo
    {
        public ConsoleDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// These sizes are fixed; Android reads them from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>Animation frames every 16 ms on the main thread while an animation runs.</summary>
    sealed class ConsoleTicker : Ticker
    {
        Timer _timer;
        int _queued;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref _queued, 1) == 0)
                    ConsolePlatform.Post(() =>
                    {
                        _queued = 0;
                        SendSignals();
                    });
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This dictionary is empty, while Android's provider fills it with the Device.Styles text
        /// styles, so those style keys resolve to nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept for the life of the process.</summary>
    sealed class PropertiesDeserializer : IDeserializer
    {
        /// <summary>
        /// Properties stay in memory only and are lost when the process ends; Android's
        /// deserializer writes them to a file in the app's isolated storage.
        /// </summary>
        static IDictionary<string, object> _saved = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(_saved));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            _saved = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The platform's own navigation, which Application hands modal pages to, as on Android: a
    /// stack of modal pages above MainPage; pushing outside a NavigationPage is not supported.
    /// </summary>
    sealed class ModalNavigation : INavigation
    {
        const string NotSupported = "PushAsync is not supported globally on Android, please use a NavigationPage.";
        readonly List<Page> _modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => _modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public void Clear() => _modals.Clear();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            // The animated argument is ignored and the page is added at once, with no transition
            // as on Android.
            _modals.Add(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            if (_modals.Count == 0)
                throw new InvalidOperationException("There is no modal page to pop.");
            var page = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            return Task.FromResult(page);
        }

        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException(NotSupported);

        public Task<Page> PopAsync() => throw new InvalidOperationException(NotSupported);

        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException(NotSupported);

        public Task PopToRootAsync() => throw new InvalidOperationException(NotSupported);

        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException(NotSupported);

        public Task PushAsync(Page page) => throw new InvalidOperationException(NotSupported);

        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException(NotSupported);

        public void RemovePage(Page page) => throw new InvalidOperationException(NotSupported);
    }
}
