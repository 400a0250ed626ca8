/*
 * Reports whether the app runs on Windows or Mac Catalyst, read afresh from OperatingSystem on
 * each access.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Services
{
    [ExcludeFromCodeCoverage]
    public class HostDeviceService : IHostDeviceService
    {
        public bool IsWindows => OperatingSystem.IsWindows();

        public bool IsMacCatalyst => OperatingSystem.IsMacCatalyst();
    }
}
