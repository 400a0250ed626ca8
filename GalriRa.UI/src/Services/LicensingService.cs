/*
 * Registers three license strings with the Syncfusion license provider, one call after another, in
 * a fixed order, from a single static Register method.
 */
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Licensing;

namespace GalriRa.UI.Services;

[ExcludeFromCodeCoverage]
public static class LicensingService
{
    public static void Register()
    {
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY_1");
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY_2");
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY_3");
    }
}
