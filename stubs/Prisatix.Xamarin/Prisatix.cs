// Stand-in for the Prisatix monitoring agent (Prisatix.Xamarin): the agent itself runs on the phone
// and reports to its maker's cloud, neither of which exists here. It keeps the calls the app makes
// (user actions entered and left, HTTP clients handed over for tracing) and writes them to the
// trace log. Like the agent, it registers itself with Xamarin.Forms' DependencyService as soon as
// its assembly is loaded.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Prisatix.Xamarin
{
    public interface IPrisatix
    {
        IRootAction EnterAction(string actionName);

        void SetupHttpClient(HttpClient httpClient);
    }

    public interface IRootAction
    {
        void LeaveAction();
    }

    public class PrisatixAgent : IPrisatix
    {
        public IRootAction EnterAction(string actionName)
        {
            Trace.WriteLine($"Prisatix: enter action '{actionName}'");
            return new RootAction(actionName);
        }

        public void SetupHttpClient(HttpClient httpClient)
        {
            Trace.WriteLine("Prisatix: HTTP client traced");
        }

        private class RootAction : IRootAction
        {
            private readonly string _name;
            private readonly Stopwatch _watch = Stopwatch.StartNew();

            public RootAction(string name)
            {
                _name = name;
            }

            public void LeaveAction()
            {
                Trace.WriteLine($"Prisatix: leave action '{_name}' after {_watch.ElapsedMilliseconds} ms");
            }
        }
    }

    internal static class AgentRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            global::Xamarin.Forms.DependencyService.Register<IPrisatix, PrisatixAgent>();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
