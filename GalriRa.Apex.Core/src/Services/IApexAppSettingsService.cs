using GalriRa.Apps.Services;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// The application settings, with the Apex settings added to the shared ones.
/// </summary>
public interface IApexAppSettingsService : IAppSettingsService
{
}
