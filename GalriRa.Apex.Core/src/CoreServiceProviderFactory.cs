/*
 * Builds the Autofac container for the app. CreateBuilder parses command-line application options,
 * copies the MAUI service collection in, then registers dependency services, settings, feature
 * modules and platform services, and adds build callbacks. CreateServiceProvider builds that
 * builder and wraps the container as an AutofacServiceProvider. Subclasses may override
 * CreateBuilder to add registrations.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Autofac.Features.AttributeFilters;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Coaching.Modules;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.Apex.Core.Database;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Overlays;
using GalriRa.Apps;
using GalriRa.Apps.Logging;
using GalriRa.Apps.Modules;
using GalriRa.Apps.Overlays;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.DataAccess;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Media;
using GalriRa.DataAccess.Mp4;
using GalriRa.Drawing;
using GalriRa.Geo;
using GalriRa.Mp4.v5;
using GalriRa.Overlays;
using GalriRa.Persistence;
using GalriRa.UI;
using GalriRa.UI.Video;
using Qualefen;
using Qualefen.Json;
using Qualefen.Services;
using Qualefen.Xml;
using Qualefen.Yaml;
using Microsoft.Extensions.DependencyInjection;
using DependencyService = GalriRa.Apps.Services.DependencyService;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace GalriRa.Apex.Core;

[ExcludeFromCodeCoverage]
public abstract class CoreServiceProviderFactory : IServiceProviderFactory<ContainerBuilder>
{
    public virtual ContainerBuilder CreateBuilder(IServiceCollection services)
    {
        var builder = new ContainerBuilder();

        builder.ParseAndRegisterApplicationOptions(Environment.GetCommandLineArgs());
        builder.Populate(services);

        // The same type is registered twice: a singleton keyed "Root" and a per-scope instance.
        // Plain IDependencyService resolution gets the later, per-scope registration, because
        // Autofac's last registration wins. WithAttributeFiltering lets constructor parameters
        // marked with a key filter ask for the "Root" one.
        builder.RegisterType<DependencyService>().Keyed<IScopedDependencyService>("Root").As<IDependencyService>().SingleInstance().WithAttributeFiltering();
        builder.RegisterType<DependencyService>().As<IScopedDependencyService>().As<IDependencyService>().InstancePerLifetimeScope().WithAttributeFiltering();
        builder.Register(c => new AssemblySettings(typeof(App), ".Config.AppSecrets.json", ".Config.NLog.config")).As<IAssemblySettings>().SingleInstance();

        // Forwards ILifecycleService to whatever IProxyingLifecycleService resolves to. The
        // singleton keeps the first instance it gets.
        builder.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
        // Resolving the service while the container is being built forces it to be created up
        // front. The returned instance is not used.
        builder.RegisterBuildCallback(s => s.Resolve<IGarbageCollectionService>());
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<QualefenJsonModule>();
        builder.RegisterModule<QualefenXmlModule>();
        builder.RegisterModule<QualefenYamlModule>();
        builder.RegisterModule<UIModule>();
        builder.RegisterModule<UIVideoPlayerModule>();
        builder.RegisterModule<AnalysisEngineModule>();
        builder.RegisterModule<AnalysisEnginePresenterModule>();
        builder.RegisterModule<CoachingModule>();
        builder.RegisterModule<GalriRaDataAccessModule>();
        builder.RegisterModule<GalriRaDataAccessMp4Module>();
        builder.RegisterModule<GalriRaDataAccessMediaModule>();
        builder.RegisterModule<DrawingModule>();
        builder.RegisterModule<GalriRaMp4V5Module>();
        builder.RegisterModule<GalriRaGeoModule>();
        builder.RegisterModule<OverlaysModule>();
        builder.RegisterModule<AppsOverlaysModule>();
        builder.RegisterModule<AppsDocumentsModule>();
        builder.RegisterModule<AppsTracksModule>();
        builder.RegisterModule<AppsInternationalisationModule>();
        builder.RegisterModule<PersistenceModule>();
        builder.RegisterModule<AppsAnalysisModule>();
        builder.RegisterModule<AppsLifetimeModule>();
        builder.RegisterModule<AppsMigrationsModule>();
        builder.RegisterModule<AppsSettingsModule>();
        builder.RegisterModule<AppsViewModelsModule>();
        // Later registrations of the same service replace earlier ones for default resolution, so
        // this module's registrations win over the library modules above it.
        builder.RegisterModule<AppModule>();

        // Runs after the container is built, so the file log is initialised before anything is
        // resolved through the provider.
        builder.RegisterBuildCallback(ConfigureLogging);

        // ExternallyOwned keeps container disposal from disposing the MAUI-wide default instances.
        builder.Register(c => FilePicker.Default).As<IFilePicker>().ExternallyOwned();
        builder.Register(c => Browser.Default).As<IBrowser>().ExternallyOwned();
        
        builder.RegisterType<DatabaseConfiguration>().As<ILiteDbConfiguration>().SingleInstance();
        builder.RegisterType<OverlayScopeResolver>().As<IOverlayScopeResolver>().InstancePerLifetimeScope();
        // Has no lifetime modifier, so it gets Autofac's default, and each resolution creates a
        // new scope object.
        builder.RegisterType<OverlayScope>().As<IOverlayScope>();
        
        return builder;
    }

    /// <summary>
    /// Builds the container once; the provider is the AutofacServiceProvider whose lifetime scope
    /// UseSharedMauiApp resolves the application from.
    /// </summary>
    public IServiceProvider CreateServiceProvider(ContainerBuilder containerBuilder)
    {
        // A ContainerBuilder can be built only once, so this must not be called twice with the
        // same builder.
        return new AutofacServiceProvider(containerBuilder.Build());
    }

    static void ConfigureLogging(ILifetimeScope scope)
    {
        scope.Resolve<IFileLog>().Initialize();
    }
}
