// Stand-in for the phone's Xamarin.Forms platform (Forms.Init of Xamarin.Forms.Platform.Android and
// the activity's main looper): one dedicated main thread with a work queue and a
// SynchronizationContext, Device.PlatformServices, and the page lifecycle the Android renderers drive
// (a page appears when it is shown and disappears when it is hidden; modal pages belong to the
// platform and are dropped when Application.MainPage is replaced).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.ConsoleHost
{
    public static class ConsolePlatform
    {
        static readonly object InitLock = new object();
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();
        static MainThread _main;
        static Application _app;
        static List<Page> _shown = new List<Page>();

        public static void Init()
        {
            lock (InitLock)
            {
                if (_main != null)
                    return;
                _main = new MainThread();
                Device.PlatformServices = new ConsolePlatformServices();
                Device.Info = new ConsoleDeviceInfo();
                // The idiom is always Phone here, whereas Android's Forms.Init picks Tablet when
                // the smallest screen width is at least 600 dp.
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, PropertiesDeserializer>();
                // DependencyService looks for registrations once, in the assemblies loaded at its first
                // use; the XAML assembly registers the value converters OnPlatform and triggers need.
                GC.KeepAlive(typeof(Xaml.XamlParseException).Assembly);
            }
        }

        public static Task InvokeAsync(Func<Task> action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    await action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        public static Task<T> InvokeAsync<T>(Func<T> f) => Run(f, true);

        internal static bool IsMainThread => _main != null && _main.IsCurrent;

        internal static long Activity => _main.Activity;

        internal static void Post(Action action, bool counts = true)
        {
            if (_main == null)
                throw new InvalidOperationException("Call ConsolePlatform.Init() first.");
            _main.Enqueue(action, counts);
        }

        internal static Task<T> Run<T>(Func<T> f, bool counts)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(f());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, counts);
            return done.Task;
        }

        /// <summary>True when no work is queued and none has run for the given time.</summary>
        internal static bool IsQuiet(TimeSpan quiet) => _main.Pending == 0 && _main.SinceActivity >= quiet;

        internal static async Task SettleAsync(TimeSpan quiet, TimeSpan limit)
        {
            var waited = Stopwatch.StartNew();
            while (!IsQuiet(quiet) && waited.Elapsed < limit)
                await Task.Delay(10);
        }

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                var again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    if (again)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        StopTimer(timer);
                }
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (Timers)
                Timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        static void StopTimer(Timer timer)
        {
            lock (Timers)
                Timers.Remove(timer);
            timer.Dispose();
        }

        internal static void Report(Exception e)
        {
            var screen = ConsoleScreen.Current;
            if (screen != null)
                screen.Show($"unhandled {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }

        /// <summary>
        /// The pages on the screen, outermost first: the top modal page (or MainPage), then each
        /// container's current page.
        /// </summary>
        internal static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var app = Application.Current;
            // Only NavigationPage, MultiPage<Page> containers such as TabbedPage, and FlyoutPage
            // are walked into; any other page, a Shell among them, ends the walk, so pages inside
            // it are neither listed nor sent Appearing, unlike on Android, where the Shell
            // renderer shows its current page.
            var page = app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                switch (page)
                {
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    case MultiPage<Page> multi:
                        page = multi.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            return pages;
        }

        /// <summary>
        /// Runs after each piece of main-thread work, as the Android renderers do when views are
        /// attached and detached: pages leaving the screen get Disappearing, pages arriving get
        /// IsPlatformEnabled (which also releases their queued alerts) and Appearing.
        /// </summary>
        internal static void SyncPages()
        {
            var app = Application.Current;
            if (app == null)
                return;
            if (app != _app)
            {
                _app = app;
                var modals = new ModalNavigation();
                app.NavigationProxy.Inner = modals;
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        modals.Clear();
                };
            }
            var pages = ShownPages();
            if (pages.SequenceEqual(_shown))
                return;
            var before = _shown;
            _shown = pages;
            foreach (var page in Enumerable.Reverse(before).Where(p => !pages.Contains(p)))
                page.SendDisappearing();
            foreach (var page in pages)
                page.IsPlatformEnabled = true;
            foreach (var page in pages.Where(p => !before.Contains(p)))
                page.SendAppearing();
        }

        sealed class MainThread : SynchronizationContext
        {
            readonly BlockingCollection<(Action Action, bool Counts)> _queue = new BlockingCollection<(Action, bool)>();
            readonly Stopwatch _clock = Stopwatch.StartNew();
            readonly Thread _thread;
            int _pending;
            long _activity;
            long _lastActivity;

            public MainThread()
            {
                _thread = new Thread(Run) { IsBackground = true, Name = "main" };
                _thread.Start();
            }

            public bool IsCurrent => Thread.CurrentThread == _thread;

            public int Pending => Volatile.Read(ref _pending);

            public long Activity => Interlocked.Read(ref _activity);

            public TimeSpan SinceActivity => TimeSpan.FromMilliseconds(_clock.ElapsedMilliseconds - Interlocked.Read(ref _lastActivity));

            public void Enqueue(Action action, bool counts)
            {
                if (counts)
                    Interlocked.Increment(ref _pending);
                _queue.Add((action, counts));
            }

            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state), true);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                {
                    d(state);
                    return;
                }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    Enqueue(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, true);
                    done.Wait();
                }
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
            }

            public override SynchronizationContext CreateCopy() => this;

            void Run()
            {
                SetSynchronizationContext(this);
                foreach (var (action, counts) in _queue.GetConsumingEnumerable())
                {
                    foreach (var step in new[] { action, SyncPages })
                    {
                        try
                        {
                            step();
                        }
                        catch (Exception e)
                        {
                            // An exception from queued work, or from the page sync after it, is
                            // printed through Report and the loop goes on to the next item,
                            // whereas on Android an unhandled exception on the main looper ends
                            // the app.
                            Report(e);
                        }
                    }
                    if (!counts)
                        continue;
                    Interlocked.Increment(ref _activity);
                    Interlocked.Exchange(ref _lastActivity, _clock.ElapsedMilliseconds);
                    Interlocked.Decrement(ref _pending);
                }
            }
        }
    }
}
