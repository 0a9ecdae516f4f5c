// Stands in for Xamarin.Essentials: opening a page, a file or a mail draft, handed to the host as
// one line of text.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Xamarin.Essentials also has External, which opens the system browser. Only SystemPreferred
    /// exists here.
    /// </summary>
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            StandInHost.Show($"Browser: open {uri}");
            return Task.CompletedTask;
        }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            StandInHost.Show($"Launcher: open file {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            StandInHost.Show($"Email: to {string.Join(", ", message.To ?? new List<string>())}, subject \"{message.Subject}\", body \"{message.Body}\"");
            return Task.CompletedTask;
        }
    }
}
