using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenraLin.Tests
{
    /// <summary>
    /// Just enough of a Xamarin.Forms platform for DependencyService: it lists the loaded
    /// assemblies and runs main-thread work inline.
    /// </summary>
    public class TestPlatform : DispatchProxy
    {
        private static bool _initialized;

        public static void Init()
        {
            if (!_initialized)
            {
                Device.PlatformServices = Create<IPlatformServices, TestPlatform>();
                _initialized = true;
            }
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            switch (targetMethod.Name)
            {
                case "GetAssemblies":
                    return AppDomain.CurrentDomain.GetAssemblies();
                case "BeginInvokeOnMainThread":
                    ((Action)args[0])();
                    return null;
                case "get_RuntimePlatform":
                    return Device.Android;
                default:
                    throw new NotSupportedException(targetMethod.Name);
            }
        }
    }
}
