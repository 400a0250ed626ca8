/*
 * Registers the settings infrastructure as single instances: the secret and ordinary setting
 * services, persistence, the default-value repository and selectors, the value-type repository,
 * the setting factory and the saved-state handler. Because all of them are singletons, any state
 * they hold is shared by every component that resolves them.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Persistence;
    using Services;
    using Settings;

    public class AppsSettingsModule : Module
    {
        public AppsSettingsModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<AppSecretSettingsService>().As<IAppSecretSettingsService>().SingleInstance();
            builder.RegisterType<AppSettingsPersistence>().As<IAppSettingsPersistence>().SingleInstance();
            // The log-level migration reads and writes its setting through this shared service.
            builder.RegisterType<AppSettingsService>().As<IAppSettingsService>().SingleInstance();
            builder.RegisterType<DefaultValueRepository>().As<IDefaultValueRepository>().SingleInstance();
            builder.RegisterType<TimeRegionCalculationModeDefaultValueSelector>().As<ITimeRegionCalculationModeDefaultValueSelector>().SingleInstance();
            builder.RegisterType<UnitSchemeDefaultValueSelector>().As<IUnitSchemeDefaultValueSelector>().SingleInstance();
            builder.RegisterType<SettingValueTypeRepository>().As<ISettingValueTypeRepository>().SingleInstance();
            builder.RegisterType<AppSettingFactory>().As<IAppSettingFactory>().SingleInstance();
            builder.RegisterType<DefaultSavedStateHandler>().As<ISavedStateHandler>().SingleInstance();
        }
    }
}
