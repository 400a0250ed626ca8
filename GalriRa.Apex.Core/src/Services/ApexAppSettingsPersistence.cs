using GalriRa.Apps.Services;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// An implementation of the <see cref="IAppSettingsPersistence"/> interface that
/// provides persistence of application settings.
/// </summary>
public class ApexAppSettingsPersistence :
    AppSettingsPersistence, IApexAppSettingsPersistence
{
    /// <summary>
    /// Constructs a new instance of the <see cref="ApexAppSettingsPersistence"/> class.
    /// </summary>
    /// <param name="settingsStorage">
    /// A lazily initalized object that will load and store application settings.
    /// </param>
    /// <param name="defaultValueRepository">
    /// The repository of default values for the application settings.
    /// </param>
    /// <param name="settingValueTypeRepository">
    /// The repository of available setting value types.
    /// </param>
    /// <param name="logger">
    /// A logger that can be used to log diagnostic information.
    /// </param>
    public ApexAppSettingsPersistence(Lazy<ISettingsStorage> settingsStorage, Lazy<IDefaultValueRepository> defaultValueRepository, ISettingValueTypeRepository settingValueTypeRepository, Lazy<ILogger> logger) :
        base(settingsStorage, defaultValueRepository, settingValueTypeRepository, logger)
    {
        // Registers the ApexSettings type so that values of its settings can be stored and read
        // back; this must run before any of those settings are loaded.
        settingValueTypeRepository.Register(typeof(ApexSettings));
    }
}
