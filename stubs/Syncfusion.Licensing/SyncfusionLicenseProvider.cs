// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider (package not served). The stand-in
// controls have no licence check, and this class neither validates nor accepts a key: registering
// one does nothing.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static void RegisterLicense(string licenseKey)
    {
    }
}
