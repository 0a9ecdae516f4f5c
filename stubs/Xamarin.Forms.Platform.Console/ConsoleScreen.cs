// Stand-in for the phone's screen, touch input and dialogs (the Android renderers and PopupManager):
// the current page is printed as text and typed lines tap, type, pick, go back and answer the
// alerts, action sheets and prompts Xamarin.Forms asks for, and the device prompts of the other
// stand-ins (see ConsoleScreen.Render.cs for what is shown).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.ConsoleHost
{
    public partial class ConsoleScreen
    {
        const string Help = @"Commands:
  tap N          tap [N]: a button, tappable text or row, list row, switch, check box or tab
  type N TEXT    type TEXT into the entry, editor or search bar [N] and press Enter
  pick N VALUE   choose in picker [N] by text or number; dates yyyy-mm-dd, times hh:mm
  back           the phone's back button (it also cancels an open dialog)
  tab N          select tab N (number or title)
  scroll         scroll the page's scroll views to the end (loads more where the page does)
  wait TEXT      wait up to 10 s until the screen shows TEXT
  help           this list
  quit           end
With a dialog open, type the number or the text of a choice (a prompt takes any text).";

        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);
        static readonly TimeSpan SettleLimit = TimeSpan.FromSeconds(5);

        internal static ConsoleScreen Current;

        readonly TextReader _input;
        readonly TextWriter _output;
        readonly object _print = new object();
        readonly List<string> _notices = new List<string>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        readonly TaskCompletionSource<bool> _quit = new TaskCompletionSource<bool>();
        List<Target> _targets;
        List<ScrollView> _scrollViews = new List<ScrollView>();
        string _printed;
        volatile bool _dirty;

        public ConsoleScreen(TextReader input, TextWriter output)
        {
            ConsolePlatform.Init();
            _input = input;
            _output = output;
            Current = this;
            // The sending page is never checked, so a DisplayAlert, action sheet or prompt from
            // any page opens a dialog here, whether or not that page is shown; Android's
            // PopupManager ignores pages that belong to another activity.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
                AddDialog(new Dialog(new[] { "alert: " + alert.Title, alert.Message },
                    alert.Accept != null ? new[] { alert.Accept, alert.Cancel } : new[] { alert.Cancel },
                    (choice, text) => alert.SetResult(choice == 0 && alert.Accept != null))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) =>
            {
                var choices = sheet.Buttons.Concat(new[] { sheet.Cancel, sheet.Destruction }.Where(b => b != null)).ToArray();
                AddDialog(new Dialog(new[] { "choose: " + sheet.Title }, choices,
                    (choice, text) => sheet.SetResult(choice < 0 ? null : choices[choice])));
            });
            // The initial value only appears in the text, and MaxLength, Keyboard and Placeholder
            // are ignored. Android puts InitialValue into the dialog's text field, so pressing OK
            // there returns it unchanged, while here the typed line is the whole answer.
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) =>
                AddDialog(new Dialog(new[] { "prompt: " + prompt.Title, prompt.Message, $"(type the answer, initially '{prompt.InitialValue}'; back cancels)" },
                    null, (choice, text) => prompt.SetResult(text))));
        }

        public event Action<string> UnknownCommand;

        /// <summary>Prints a notice (a browser, launcher or e-mail request, a notification) and keeps the last few on screen.</summary>
        public void Show(string line)
        {
            lock (_notices)
            {
                _notices.Add(line);
                if (_notices.Count > 3)
                    _notices.RemoveAt(0);
            }
            Write("! " + line);
            _dirty = true;
        }

        /// <summary>Puts a device prompt on the screen; the next typed line is the answer (back gives null).</summary>
        public Task<string> Ask(string prompt)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            AddDialog(new Dialog(new[] { "device: " + prompt, "(type the answer; back cancels)" }, null,
                (choice, text) => answer.TrySetResult(text)));
            return answer.Task;
        }

        public string Render() =>
            ConsolePlatform.IsMainThread ? RenderNow() : ConsolePlatform.Run(RenderNow, false).GetAwaiter().GetResult();

        public async Task<string> WaitForAsync(string text, TimeSpan timeout)
        {
            var waited = Stopwatch.StartNew();
            while (true)
            {
                var screen = Render();
                if (screen.Contains(text))
                    return screen;
                if (waited.Elapsed > timeout)
                    throw new TimeoutException($"'{text}' did not appear within {timeout.TotalSeconds} s. The screen shows:\n{screen}");
                await Task.Delay(50);
            }
        }

        public async Task<bool> ExecuteAsync(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0)
                return true;
            var verb = line.Split(' ')[0].ToLowerInvariant();
            var rest = line.Substring(verb.Length).Trim();
            var dialog = TopDialog();
            if (verb == "wait" && (dialog == null || dialog.Choices != null))
            {
                try
                {
                    await WaitForAsync(rest, TimeSpan.FromSeconds(10));
                    return true;
                }
                catch (TimeoutException)
                {
                    Write($"? '{rest}' did not appear within 10 s");
                    return false;
                }
            }
            if (_targets == null)
                Render();
            var done = await ConsolePlatform.InvokeAsync(() => Execute(verb, rest, line));
            await ConsolePlatform.SettleAsync(Quiet, SettleLimit);
            return done;
        }

        public async Task RunAsync()
        {
            var echo = _input != Console.In || Console.IsInputRedirected;
            PrintIfChanged();
            using (var stop = new CancellationTokenSource())
            {
                var watch = WatchAsync(stop.Token);
                while (true)
                {
                    var read = Task.Run(() => _input.ReadLine());
                    if (await Task.WhenAny(read, _quit.Task) != read)
                        break;
                    var line = (await read)?.Trim();
                    if (line == null || line == "quit")
                        break;
                    if (line.Length == 0)
                        continue;
                    if (echo)
                        Write("> " + line);
                    await ExecuteAsync(line);
                    PrintIfChanged();
                }
                stop.Cancel();
                await watch;
            }
            await ConsolePlatform.SettleAsync(Quiet, SettleLimit);
            PrintIfChanged();
        }

        internal void Quit()
        {
            Show("the app closed itself");
            _quit.TrySetResult(true);
        }

        /// <summary>Prints the screen whenever the main thread has done something and gone quiet.</summary>
        async Task WatchAsync(CancellationToken token)
        {
            long seen = -1;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(100, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                if (!ConsolePlatform.IsQuiet(Quiet) || (ConsolePlatform.Activity == seen && !_dirty))
                    continue;
                seen = ConsolePlatform.Activity;
                _dirty = false;
                PrintIfChanged();
            }
        }

        void PrintIfChanged()
        {
            var screen = Render();
            lock (_print)
            {
                if (screen == _printed)
                    return;
                _printed = screen;
                _output.WriteLine();
                _output.WriteLine(screen);
                _output.Flush();
            }
        }

        void Write(string line)
        {
            lock (_print)
            {
                _output.WriteLine(line);
                _output.Flush();
            }
        }

        bool Execute(string verb, string rest, string line)
        {
            try
            {
                var dialog = TopDialog();
                if (verb == "help")
                {
                    Write(Help);
                    return true;
                }
                if (verb == "back")
                {
                    if (dialog != null)
                        CloseDialog(dialog, -1, null);
                    else
                        Back();
                    return true;
                }
                if (dialog != null)
                    return Answer(dialog, line);
                var handle = rest.Split(' ')[0];
                var value = rest.Substring(handle.Length).Trim();
                switch (verb)
                {
                    case "tap":
                        return Use(handle, "tap", t => t.Tap, t => t.Tap());
                    case "type":
                        return Use(handle, "type into", t => t.Type, t => t.Type(value));
                    case "pick":
                        return Use(handle, "pick in", t => t.Pick, t => t.Pick(value));
                    case "tab":
                        return SelectTab(rest);
                    case "scroll":
                        foreach (var scrollView in _scrollViews)
                            scrollView.SetScrolledPosition(scrollView.ScrollX, Math.Max(scrollView.ScrollY + 1, scrollView.ContentSize.Height - scrollView.Height));
                        return true;
                }
                if (UnknownCommand == null)
                {
                    Write("? unknown command; type help");
                    return false;
                }
                UnknownCommand(line);
                return true;
            }
            catch (Exception e)
            {
                Write($"? {e.GetType().Name}: {e.Message}");
                return false;
            }
        }

        bool Use(string handle, string action, Func<Target, Delegate> has, Action<Target> run)
        {
            var target = int.TryParse(handle, out var n) && n >= 1 && n <= _targets.Count ? _targets[n - 1] : null;
            if (target == null || has(target) == null)
            {
                Write(target == null ? $"? there is no [{handle}] on the screen" : $"? cannot {action} [{handle}]");
                return false;
            }
            run(target);
            return true;
        }

        bool SelectTab(string tab)
        {
            var tabs = ConsolePlatform.ShownPages().OfType<MultiPage<Page>>().LastOrDefault();
            var pages = tabs?.Children.ToList() ?? new List<Page>();
            var page = int.TryParse(tab, out var n) && n >= 1 && n <= pages.Count
                ? pages[n - 1]
                : pages.FirstOrDefault(p => string.Equals(p.Title, tab, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                Write($"? there is no tab '{tab}'");
                return false;
            }
            tabs.CurrentPage = page;
            return true;
        }

        /// <summary>As Android's back button: the top modal page (or MainPage) is asked first and pops itself if it does not handle it.</summary>
        void Back()
        {
            var app = Application.Current;
            var root = app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
            if (root == null || !root.SendBackButtonPressed())
                Write("? nothing to go back to (on the phone the app would close)");
        }

        Dialog TopDialog()
        {
            lock (_dialogs)
                return _dialogs.LastOrDefault();
        }

        void AddDialog(Dialog dialog)
        {
            lock (_dialogs)
                _dialogs.Add(dialog);
            _dirty = true;
        }

        void CloseDialog(Dialog dialog, int choice, string text)
        {
            lock (_dialogs)
                _dialogs.Remove(dialog);
            dialog.Answer(choice, text);
        }

        bool Answer(Dialog dialog, string line)
        {
            if (dialog.Choices == null)
            {
                CloseDialog(dialog, -1, line);
                return true;
            }
            var choice = int.TryParse(line, out var n) && n >= 1 && n <= dialog.Choices.Length
                ? n - 1
                : Array.FindIndex(dialog.Choices, c => string.Equals(c, line, StringComparison.OrdinalIgnoreCase));
            if (choice < 0)
            {
                Write($"? answer the dialog first: a number from 1 to {dialog.Choices.Length}, a choice's text, or back");
                return false;
            }
            CloseDialog(dialog, choice, dialog.Choices[choice]);
            return true;
        }

        sealed class Dialog
        {
            public Dialog(string[] text, string[] choices, Action<int, string> answer)
            {
                Text = text;
                Choices = choices;
                Answer = answer;
            }

            public string[] Text { get; }

            /// <summary>The numbered choices, or null when any typed text is the answer.</summary>
            public string[] Choices { get; }

            /// <summary>Gets the chosen index (-1 for cancelled or typed text) and the text (null when cancelled).</summary>
            public Action<int, string> Answer { get; }
        }

        /// <summary>What a handle on the screen can do.</summary>
        sealed class Target
        {
            public Action Tap { get; set; }

            public Action<string> Type { get; set; }

            public Action<string> Pick { get; set; }
        }
    }
}
