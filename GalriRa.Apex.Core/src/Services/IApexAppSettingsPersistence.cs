using GalriRa.Apps.Services;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// The persistence of the application settings, with the Apex settings' value types registered.
/// </summary>
public interface IApexAppSettingsPersistence : IAppSettingsPersistence
{
}
