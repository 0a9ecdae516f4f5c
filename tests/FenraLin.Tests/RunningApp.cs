using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FenraLin.Host;
using FenraLin.Servers;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.ConsoleHost;

namespace FenraLin.Tests
{
    /// <summary>
    /// The app as a user runs it: the stand-in servers on the settings file's port and the host's
    /// start on a fresh data folder, driven through the console screen.
    /// </summary>
    public sealed class RunningApp : IDisposable
    {
        private static WebApplication _servers;
        private static bool _serversStartedByHand;

        /// <summary>
        /// Each job test starts from the seed: its class calls this before the test. Where the
        /// servers already run (started by hand), those serve.
        /// </summary>
        public static void RestartServers()
        {
            if (_serversStartedByHand)
                return;
            _servers?.DisposeAsync().AsTask().Wait();
            try
            {
                _servers = StandIn.Start("http://127.0.0.1:5000");
            }
            catch (IOException)
            {
                _servers = null;
                _serversStartedByHand = true;
            }
        }

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public ConsoleScreen Screen { get; }
        public App App { get; private set; }
        public string DataFolder { get; }

        private RunningApp(string dataFolder)
        {
            DataFolder = dataFolder;
            StandInHost.AppDataDirectory = dataFolder;
            Screen = new ConsoleScreen(new StringReader(""), TextWriter.Null);
        }

        /// <summary>
        /// Starts the app; a data folder of an earlier run starts it with that run's session.
        /// </summary>
        public static async Task<RunningApp> StartAsync(string dataFolder = null)
        {
            if (_servers == null && !_serversStartedByHand)
                RestartServers();
            var running = new RunningApp(dataFolder ?? Path.Combine(Path.GetTempPath(), "fenralin-app-" + Guid.NewGuid().ToString("N")));
            running.App = await Program.Start(running.Screen);
            return running;
        }

        public Task<string> WaitFor(string text) => Screen.WaitForAsync(text, Timeout);

        /// <summary>
        /// Types the lines in order, each after the screen has settled.
        /// </summary>
        public async Task Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                await Screen.ExecuteAsync(line);
            }
        }

        /// <summary>
        /// Waits for the text, then taps the first element whose line on the screen holds it.
        /// </summary>
        public async Task Tap(string text)
        {
            await WaitFor(text);
            await Do($"tap {HandleOf(text)}");
        }

        public string HandleOf(string text) =>
            Handles(text).FirstOrDefault() ?? throw new InvalidOperationException($"Nothing to use shows '{text}':\n{Screen.Render()}");

        /// <summary>
        /// The handles of every element whose line on the screen holds the text, top to bottom.
        /// </summary>
        public List<string> Handles(string text) =>
            Screen.Render().Split('\n').Where(line => line.Contains(text))
                .Select(line => Regex.Match(line, @"\[(\d+)\]")).Where(match => match.Success).Select(match => match.Groups[1].Value).ToList();

        /// <summary>
        /// Signs in with a seed user of the stand-in servers and creates the pin 1234.
        /// </summary>
        public async Task SignIn(string cvr, string user, string password, string pin)
        {
            await WaitFor("Brugernavn");
            await Do($"type 1 {cvr}", $"type 2 {user}", $"type 3 {password}", "tap 4");
            await WaitFor("engangskode");
            await Do($"type 10 {pin}", "tap 12");
            await WaitFor("Angiv ny pinkode");
            await Do("tap 1", "tap 2", "tap 3", "tap 4");
            await WaitFor("Gentag ny pinkode");
            await Do("tap 1", "tap 2", "tap 3", "tap 4");
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
