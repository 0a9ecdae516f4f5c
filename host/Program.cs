// The host: what the Android activity does on a phone (start Xamarin.Forms, create the app with the
// Android platform initializer, start it), done on the console stand-in for the phone. Typed lines
// drive the screen; "sleep" and "resume" send the app to the background and back, "offline" and
// "online" switch the phone's network.
using System;
using System.Threading.Tasks;
using FenraLin;
using FenraLin.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.ConsoleHost;

namespace FenraLin.Host
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "--data")
            {
                Xamarin.Essentials.StandInHost.AppDataDirectory = args[1];
            }

            // What the app writes to the console is the phone's device log; it goes to standard
            // error, so that standard output holds the screen alone.
            var screenOutput = Console.Out;
            Console.SetOut(Console.Error);
            var screen = new ConsoleScreen(Console.In, screenOutput);
            var app = await Start(screen);
            screen.UnknownCommand += line =>
            {
                switch (line.Trim())
                {
                    case "sleep":
                        app.SendSleep();
                        break;
                    case "resume":
                        app.SendResume();
                        break;
                    case "offline":
                        Xamarin.Essentials.StandInHost.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
                        break;
                    case "online":
                        Xamarin.Essentials.StandInHost.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
                        break;
                    default:
                        screen.Show($"unknown command '{line}'; type help (sleep and resume send the app away and back; offline and online switch the network)");
                        break;
                }
            };
            await screen.RunAsync();
        }

        /// <summary>
        /// Starts the platform and the app and hands the phone's devices to the screen.
        /// </summary>
        public static async Task<App> Start(ConsoleScreen screen)
        {
            ConsolePlatform.Init();
            Xamarin.Essentials.StandInHost.Show = screen.Show;
            Xamarin.Essentials.StandInHost.Ask = screen.Ask;
            Xamarin.Essentials.StandInHost.BeginInvokeOnMainThread = Device.BeginInvokeOnMainThread;
            Xamarin.Essentials.StandInHost.IsMainThread = () => !Device.IsInvokeRequired;
            ZXing.Mobile.StandInHost.Ask = screen.Ask;
            Plugin.Fingerprint.StandInHost.Ask = screen.Ask;

            var app = await ConsolePlatform.InvokeAsync(() => new App(new AndroidInitializer()));
            await ConsolePlatform.InvokeAsync(() =>
            {
                app.SendStart();
                return true;
            });
            return app;
        }
    }
}
