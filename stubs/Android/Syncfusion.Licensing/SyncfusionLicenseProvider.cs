// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider (Syncfusion.Licensing): no key is
// valid here, so every key is refused and the controls run as unlicensed.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            Console.WriteLine("[license] Syncfusion license key refused");
        }
    }
}
