// Stand-in for Syncfusion.Licensing: the app registers its licence key at start-up. The key is kept
// as given; nothing here checks it, grants anything or reports it anywhere.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string _licenseKey;

        public static void RegisterLicense(string licenseKey)
        {
            _licenseKey = licenseKey;
        }
    }
}
