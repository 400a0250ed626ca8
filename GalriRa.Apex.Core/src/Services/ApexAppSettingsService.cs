using GalriRa.Apps.Services;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// Implements application settings for the Apex Core application.
/// </summary>
public class ApexAppSettingsService :
    AppSettingsService, IApexAppSettingsService
{
    /// <summary>
    /// Constructs a new instance of the <see cref="ApexAppSettingsService"/> class.
    /// </summary>
    /// <param name="appSettingsPersistence">
    /// A settings store that will be used to access persisted settings.
    /// </param>
    /// <param name="appSettingFactory">
    /// A factory object that can be used to construct instances of <see cref="IAppSetting{T}"/>.
    /// </param>
    public ApexAppSettingsService(IApexAppSettingsPersistence appSettingsPersistence, IAppSettingFactory appSettingFactory) :
        base(appSettingsPersistence, appSettingFactory)
    {
        // Builds the setting objects from the members of ApexSettings; the persistence passed in
        // has already registered the same type in its constructor.
        PopulateSettings(typeof(ApexSettings));
    }
}
