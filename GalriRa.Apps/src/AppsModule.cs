/*
 * Gathers the app's Autofac registrations into one module. Loading it registers the nine feature
 * modules below, so a host only needs to register this module.
 */
namespace GalriRa.Apps
{
    using System.Diagnostics.CodeAnalysis;
    using Autofac;
    using Modules;

    [ExcludeFromCodeCoverage]
    public class AppsModule : Module
    {
        public AppsModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            // If two nested modules register the same service, Autofac makes the later
            // registration the default, so the order of these calls matters in that case.
            base.Load(builder);
            builder.RegisterModule<AppsAnalysisModule>();
            builder.RegisterModule<AppsDocumentsModule>();
            builder.RegisterModule<AppsInternationalisationModule>();
            builder.RegisterModule<AppsLifetimeModule>();
            builder.RegisterModule<AppsLoggingModule>();
            builder.RegisterModule<AppsMigrationsModule>();
            builder.RegisterModule<AppsSettingsModule>();
            builder.RegisterModule<AppsTracksModule>();
            builder.RegisterModule<AppsViewModelsModule>();
        }
    }
}
