/*
 * Exposes flags telling whether the app runs on Windows or Mac Catalyst.
 */
namespace GalriRa.Apex.Core.Services
{
    public interface IHostDeviceService
    {
        bool IsWindows { get; }
        bool IsMacCatalyst { get; }
    }
}
