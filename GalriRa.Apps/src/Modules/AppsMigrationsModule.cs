/*
 * Registers the version and migration services as singletons. The log-level migration is
 * registered under its concrete type only, so it resolves by that class and not as
 * IMigrationActivity.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Migrations;
    using Services;

    public class AppsMigrationsModule : Module
    {
        public AppsMigrationsModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<AppVersionService>().As<IAppVersionService>().SingleInstance();
            builder.RegisterType<MigrationService>().As<IMigrationService>().SingleInstance();
            builder.RegisterType<MaximumLogLevelSettingMigration>().SingleInstance();
        }
    }
}
