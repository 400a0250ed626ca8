using System;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Licensing;
using GalriRa.Apex.Core.Logging;
using GalriRa.Apex.Core.Menus.Application.Export;
using GalriRa.Apex.Core.Menus.Application.File;
using GalriRa.Apex.Core.Menus.Application.Help;
using GalriRa.Apex.Core.Migrations;
using GalriRa.Apex.Core.Pages;
using GalriRa.Apex.Core.Menus.Application.Options;
using GalriRa.Apex.Core.Persistence;
using GalriRa.Apex.Core.Providers;
using GalriRa.Apex.Core.Fonts;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Utilities;
using GalriRa.Apex.Core.Scope;
using GalriRa.Apex.Core.ViewModels;
using GalriRa.Apex.Core.ViewModels.Controls;
using GalriRa.Apex.Core.ViewModels.Pages;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apex.Core.Workspace;
using GalriRa.Apps.Persistence;
using GalriRa.Apps.Services;
using GalriRa.Apps.Logging;
using GalriRa.Apps.ViewModels.Analysis.Video;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Storage;
using GalriRa.Drawing;
using GalriRa.Persistence;
using Autofac;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Logging;
using Microsoft.Maui.ApplicationModel;

using VideoAnalysisViewModel = GalriRa.Apex.Core.ViewModels.VideoAnalysisViewModel;
using SentryLog = GalriRa.Apex.Core.Logging.SentryLog;
using FileLog = GalriRa.Apps.Logging.FileLog;

namespace GalriRa.Apex.Core
{
    /// <summary>
    /// Represents the application's dependency injection module, registering services, view models, and dependencies.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AppModule : Module
    {
        /// <summary>
        /// Loads and registers all dependencies for the application.
        /// </summary>
        /// <param name="builder">The container builder to register services with.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Register main application instance
            builder.RegisterType<App>()
                .As<IApplication>()
                .SingleInstance();

            // Register the currently executing assembly
            builder.Register(c => System.Reflection.Assembly.GetExecutingAssembly())
                .SingleInstance()
                .ExternallyOwned();

            // Register navigation resolver
            builder.Register(c =>
            {
                // Resolved lazily on each request because the first window and its page only exist
                // after startup. Indexing Windows[0] throws if no window has been created yet, and
                // a window without a page gives null.
                Microsoft.Maui.Controls.INavigation? navigation = Microsoft.Maui.Controls.Application.Current?.Windows[0].Page?.Navigation;
                if (navigation == null)
                {
                    // Fails loudly instead of returning null so consumers never hold a missing
                    // navigation object.
                    throw new InvalidOperationException("Unable to locate INavigation");
                }

                return navigation;
            });

            // Register settings services
            builder.RegisterType<ApexAppSettingsService>()
                .As<IApexAppSettingsService>()
                .As<IAppSettingsService>()
                .SingleInstance();

            // Registered as both interfaces so the app-specific and the shared settings consumers
            // get the same single instance and never see two diverging copies.
            builder.RegisterType<ApexAppSettingsPersistence>()
                .As<IApexAppSettingsPersistence>()
                .As<IAppSettingsPersistence>()
                .SingleInstance();

            // Not a single instance: each resolution gets a fresh agreement object.
            builder.RegisterType<LicenseAgreement>()
                .As<ILicenseAgreement>();

            // Autofac resolves at runtime rather than at registration, so this call order does not
            // constrain dependencies between groups. Where two registrations expose the same
            // service, the later one becomes the default.
            RegisterStorage(builder);
            RegisterServices(builder);
            RegisterMigrations(builder);
            RegisterUtilities(builder);
            RegisterProviders(builder);
            RegisterLogging(builder);
            RegisterOverlays(builder);
            RegisterWorkspace(builder);
            RegisterWindows(builder);
            RegisterViewModels(builder);
            RegisterUI(builder);
        }

        /// <summary>
        /// Registers view models for pages and controls in the application.
        /// </summary>
        /// <param name="builder">The container builder to register view models with.</param>
        private static void RegisterViewModels(ContainerBuilder builder)
        {
            // Exposed under both the local and the shared overlay view model interface so either
            // dependency receives an instance of this type.
            builder.RegisterType<AnalysisOverlayViewModel>()
                .As<IAnalysisOverlayViewModel>()
                .As<GalriRa.Apps.ViewModels.Analysis.IAnalysisOverlayViewModel>();

            // View models are per dependency, so each page or window gets its own state.
            builder.RegisterType<ExportViewModel>()
                .As<IExportViewModel>();

            builder.RegisterType<FatalErrorViewModel>()
                .As<IFatalErrorViewModel>();

            builder.RegisterType<LicenseAcceptanceViewModel>()
                .As<ILicenseAcceptanceViewModel>();

            builder.RegisterType<MainViewModel>()
                .As<IMainViewModel>();

            builder.RegisterType<SidebarViewModel>()
                .As<ISidebarViewModel>();

            builder.RegisterType<VideoAnalysisViewModel>()
                .As<IVideoAnalysisViewModel>();

            builder.RegisterType<WorkspaceViewModel>()
                .As<IWorkspaceViewModel>();
        }

        /// <summary>
        /// Registers storage providers.
        /// </summary>
        /// <param name="builder">The container builder to register storage services with.</param>
        private static void RegisterStorage(ContainerBuilder builder)
        {
            // Register secure storage
            builder.RegisterType<SecureStorage>()
                .As<ISecureStorage>()
                .SingleInstance();

            // Register settings storage
            builder.RegisterType<SettingsStorage>()
                .As<ISettingsStorage>()
                .SingleInstance();

                // Single instance, so all consumers share one allocator.
                builder.RegisterType<StorageAllocator>()
                .As<IStorageAllocator>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers application services such as dialog and file system services.
        /// </summary>
        /// <param name="builder">The container builder to register services with.</param>
        private static void RegisterServices(ContainerBuilder builder)
        {
            // Register application info
            builder.Register(ctx => AppInfo.Current)
                .As<IAppInfo>()
                .ExternallyOwned();

            // Register dialog service
            builder.RegisterType<DialogService>()
                .As<IDialogService>()
                .SingleInstance();

            // Register file system service
            builder.RegisterType<FileSystemService>()
                .As<IFileSystemService>()
                .SingleInstance();

            // Register host device service
            builder.RegisterType<HostDeviceService>()
                .As<IHostDeviceService>()
                .SingleInstance();

            // Register passive video source service
            builder.RegisterType<PassiveVideoSourceService>()
                .As<IPassiveVideoSourceService>()
                .As<IVideoSourceService>()
                .SingleInstance();

            // Register toast service
            builder.RegisterType<ToastService>()
                .As<IToastService>()
                .SingleInstance();

            // Register license agreement service
            builder.RegisterType<LicenseAgreementService>()
                .As<ILicenseAgreementService>()
                .SingleInstance();

            // Register exception handler service
            builder.RegisterType<ExceptionHandlerService>()
                .As<IExceptionHandlerService>()
                .As<IStartable>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers database migration activities and mappings.
        /// </summary>
        /// <param name="builder">The container builder to register migrations with.</param>
        private static void RegisterMigrations(ContainerBuilder builder)
        {
            // Registered as a concrete type only; it is reached through the migration service
            // factory below, not through an interface.
            builder.RegisterType<DummyMigration>()
                .SingleInstance();

            // The build callback runs once the container is built, which is the earliest point
            // IMigrationService can be resolved. It must have run before App.OnStart calls
            // MigrateAsync, otherwise this migration would not be registered in time.
            builder.RegisterBuildCallback(scope =>
            {
                // The factory defers creating the migration until the migration service invokes
                // it. It is a single instance, so repeated invocations reuse one object.
                scope.Resolve<IMigrationService>()
                    .Register(null, () => scope.Resolve<DummyMigration>(), true);
            });
        }

        /// <summary>
        /// Registers utility services such as export size calculators and window size persistors.
        /// </summary>
        /// <param name="builder">The container builder to register utilities with.</param>
        private static void RegisterUtilities(ContainerBuilder builder)
        {
            // Per-dependency registrations; these utilities keep no state shared across consumers.
            builder.RegisterType<ExportSizeCalculator>()
                .As<IExportSizeCalculator>();

#if WINDOWS
            builder.RegisterType<WindowsWindowSizePersistor>()
                .As<IWindowSizePersistor>();
#else
            builder.RegisterType<WindowSizePersistor>()
                .As<IWindowSizePersistor>();
#endif

            builder.RegisterType<RemainingTimeEstimator>()
                .As<IRemainingTimeEstimator>();
        }

        /// <summary>
        /// Registers storage providers for device and application-specific storage.
        /// </summary>
        /// <param name="builder">The container builder to register providers with.</param>
        private static void RegisterProviders(ContainerBuilder builder)
        {
            // Register device storage provider
            builder.RegisterType<DeviceStorageProvider>()
                .As<IDeviceStorageProvider>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers overlay-related services, such as font registration.
        /// </summary>
        /// <param name="builder">The container builder to register overlays with.</param>
        private static void RegisterOverlays(ContainerBuilder builder)
        {
            // Register font registrar
            builder.RegisterType<FontRegistrar>()
                .As<IFontRegistrar>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers workspace-related services, such as the workspace context.
        /// </summary>
        /// <param name="builder">The container builder to register workspace services with.</param>
        private static void RegisterWorkspace(ContainerBuilder builder)
        {
            // One workspace context for the whole app, so every view model sees the same open
            // workspace.
            builder.RegisterType<WorkspaceContext>()
                .As<IWorkspaceContext>()
                .SingleInstance();
        }

        /// <summary>
        /// Configures logging services for the application.
        /// </summary>
        /// <param name="builder">The container builder to register logging services with.</param>
        private static void RegisterLogging(ContainerBuilder builder)
        {
            // FileLog and SentryLog both register as ILog. A single ILog resolves to the last
            // registration, SentryLog, while IEnumerable<ILog> yields both. Reordering these
            // registrations changes which logger is the default.
            builder.RegisterType<FileLog>()
                .As<ILog>()
                .As<IFileLog>()
                .SingleInstance();

            builder.RegisterType<LoggingStorageProvider>()
                .As<ILoggingStorageProvider>()
                .SingleInstance();

            builder.RegisterType<FileLogger>()
                .As<IFileLogger>()
                .SingleInstance();

            // The shared FileLog buffers entries until the file logger is initialised.
            builder.RegisterType<BufferingFileLogger>()
                .As<IBufferingFileLogger>();

            // Registered after FileLog, so this becomes the default ILog.
            builder.RegisterType<SentryLog>()
                .As<ILog>()
                .SingleInstance();

            builder.RegisterType<SentryEventLog>()
                .As<IEventLog>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers window-related services, such as the fatal error page.
        /// </summary>
        /// <param name="builder">The container builder to register windows with.</param>
        private static void RegisterWindows(ContainerBuilder builder)
        {
            // Concrete type only; resolved directly when a fatal error must be shown.
            builder.RegisterType<FatalErrorPage>();
        }

        /// <summary>
        /// Configures UI components, including the main shell, windows, pages, and menus.
        /// </summary>
        /// <param name="builder">The container builder to register UI components with.</param>
        private static void RegisterUI(ContainerBuilder builder)
        {
            // Register main application shell
            builder.RegisterType<AppShell>();
            // Per-dependency, so the window factory used by App creates a new window on every
            // call.
            builder.RegisterType<MainWindow>();
            // Export windows are built per request; the scope factory below is shared and hands
            // each window its own lifetime scope.
            builder.RegisterType<ExportWindow>();
            builder.RegisterType<ExportWindowScopeFactory>()
                .As<IExportWindowScopeFactory>()
                .SingleInstance();
            // A new page per resolution, matching the export window it belongs to.
            builder.RegisterType<ExportPage>();

            // Register main and submenus
            builder.RegisterType<FileMenu>()
                .As<IFileMenu>();

            // Menus are per-dependency and rebuilt wherever they are resolved.
            builder.RegisterType<OptionsMenu>()
                .As<IOptionsMenu>();

            // Registered separately so the options menu can take it as its own dependency.
            builder.RegisterType<UnitSchemeTagOptionMenu>()
                .As<IUnitSchemeTagOptionMenu>();

            builder.RegisterType<ExportMenu>()
                .As<IExportMenu>();

            builder.RegisterType<HelpMenu>()
                .As<IHelpMenu>();
        }
    }
}
