// Stand-in for Syncfusion.Licensing: it holds no valid licence key and makes none, so every key the
// app registers is refused. The refusal is said once, as one line on the device log (standard
// error), the way an unlicensed Syncfusion app is told; the controls go on working unlicensed.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static bool _refusalShown;

        public static void RegisterLicense(string licenseKey)
        {
            if (_refusalShown)
                return;

            _refusalShown = true;
            Console.Error.WriteLine("Syncfusion licence: the registered key is not a valid licence; the controls run unlicensed.");
        }
    }
}
