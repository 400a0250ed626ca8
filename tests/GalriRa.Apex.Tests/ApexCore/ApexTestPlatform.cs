/*
 * Gives tests the program's service container and a headless application host.
 * TestServiceProviderFactory extends the program's composition root and registers, after the base
 * registrations, in-memory settings and secure storage, a temporary data directory, fixed app
 * info, Sentry's static hub and a dispatcher. With Autofac, the last registration of a service is
 * the one resolved by default, so these take the place of the program's own. Build makes the
 * container over MAUI's default services while the command line is temporarily replaced, then
 * stops the program's exception handler. TestApplicationHandler plays the platform: Start attaches
 * it and creates the first window, and later open, close and quit requests from the application
 * arrive at its Invoke.
 */
using System.IO;
using System.Reflection;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using GalriRa.Apex.Core;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Tests.UIAbstraction;
using GalriRa.Apps.Persistence;
using GalriRa.DataAccess;
using GalriRa.Persistence;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Sentry;
using Sentry.Extensibility;
using MauiApplication = Microsoft.Maui.Controls.Application;

namespace GalriRa.Apex.Tests.ApexCore;

/// <summary>
/// The program's composition root with in-memory stand-ins for the platform services that throw
/// on plain net10.0 (preferences, secure storage, app folders, app info, the UI dispatcher);
/// Sentry is not started.
/// </summary>
public sealed class TestServiceProviderFactory : CoreServiceProviderFactory
{
    /// <summary>
    /// Each factory, and so each container from Build, gets its own new temporary directory.
    /// </summary>
    private readonly string m_appDataDirectory = Directory.CreateTempSubdirectory("apex-tests-").FullName;

    public override ContainerBuilder CreateBuilder(IServiceCollection services)
    {
        // The additions below follow the base registrations, so the program resolves these in
        // place of its own.
        var builder = base.CreateBuilder(services);
        builder.RegisterType<MemorySettingsStorage>().As<ISettingsStorage>().SingleInstance();
        builder.RegisterType<MemorySecureStorage>().As<ISecureStorage>().SingleInstance();
        builder.RegisterInstance(new StorageProvider(m_appDataDirectory)).As<IDeviceStorageProvider>();
        builder.RegisterType<TestAppInfo>().As<IAppInfo>().SingleInstance();
        // HubAdapter forwards to Sentry's static SDK, which is never initialized here.
        builder.RegisterInstance(HubAdapter.Instance).As<IHub>();
        builder.RegisterType<ImmediateDispatcher>().As<Qualefen.Threading.IDispatcher>().SingleInstance();
        return builder;
    }

    /// <summary>
    /// Builds the container over MAUI's own default services, as MauiAppBuilder.Build does.
    /// </summary>
    public static IServiceProvider Build()
    {
        var factory = new TestServiceProviderFactory();
        // Only the builder's service collection is used; no MauiApp is built from it.
        var services = CommunityToolkit.Maui.AppBuilderExtensions.UseMauiCommunityToolkit(MauiApp.CreateBuilder()).Services;

        // The factory parses the process's command line, which here is the test host's: it is
        // the program's own, with no options, while the builder is made.
        var commandLineArgsField = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static)!;
        var commandLineArgs = Environment.GetCommandLineArgs();
        commandLineArgsField.SetValue(null, new[] { "GalriRa.Apex" });
        try
        {
            // CreateBuilder then CreateServiceProvider is the order in which a host uses a service
            // provider factory; the result is cast back to Autofac's provider to reach its scope.
            var provider = (AutofacServiceProvider)factory.CreateServiceProvider(factory.CreateBuilder(services));
            // The program's handler of unhandled exceptions is process-wide: the test process is
            // not the program's.
            provider.LifetimeScope.Resolve<IExceptionHandlerService>().Stop();
            return provider;
        }
        finally
        {
            // Restored in finally, so even a failed build leaves the test host's real arguments
            // for the rest of the process.
            commandLineArgsField.SetValue(null, commandLineArgs);
        }
    }

    /// <summary>
    /// App data and cache share the one temporary directory.
    /// </summary>
    private sealed class StorageProvider(string directory) : IDeviceStorageProvider
    {
        public string AppDataDirectory => directory;
        public string CacheDirectory => directory;
    }

    /// <summary>
    /// Values are stored boxed, so reading a key with another type than it was stored with, for
    /// example an int read as bool, throws InvalidCastException; a missing key gives the caller's
    /// default.
    /// </summary>
    private sealed class MemorySettingsStorage : ISettingsStorage
    {
        private readonly Dictionary<string, object> m_values = [];
        public void AddOrUpdateValue(string key, bool value) => m_values[key] = value;
        public void AddOrUpdateValue(string key, int value) => m_values[key] = value;
        public void AddOrUpdateValue(string key, double value) => m_values[key] = value;
        public void AddOrUpdateValue(string key, string value) => m_values[key] = value;
        public bool GetValueOrDefault(string key, bool defaultValue) => m_values.TryGetValue(key, out var v) ? (bool)v : defaultValue;
        public int GetValueOrDefault(string key, int defaultValue) => m_values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public double GetValueOrDefault(string key, double defaultValue) => m_values.TryGetValue(key, out var v) ? (double)v : defaultValue;
        public string GetValueOrDefault(string key, string defaultValue) => m_values.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public void Remove(string key) => m_values.Remove(key);
    }

    private sealed class MemorySecureStorage : ISecureStorage
    {
        private readonly Dictionary<string, string> m_values = [];
        /// <summary>
        /// A key that was never set gives null, as the lookup on a missing string key returns the
        /// type's default.
        /// </summary>
        public Task<string> GetAsync(string key) => Task.FromResult(m_values.GetValueOrDefault(key));
        public bool Remove(string key) => m_values.Remove(key);
        public void RemoveAll() => m_values.Clear();
        /// <summary>
        /// The assignment's value is wrapped in a completed task; the value is stored before the
        /// task is returned.
        /// </summary>
        public Task SetAsync(string key, string value) => Task.FromResult(m_values[key] = value);
    }

    /// <summary>
    /// Fixed answers: version 1.0.0, dark theme, unpackaged, left to right; ShowSettingsUI does
    /// nothing.
    /// </summary>
    private sealed class TestAppInfo : IAppInfo
    {
        public string PackageName => "GalriRa.Apex.Tests";
        public string Name => "GalriRa Apex";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Dark;
        public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }
}

/// <summary>
/// The platform's part of application and windows: opening a window creates it in the
/// application, closing destroys it, and quitting is recorded.
/// </summary>
public sealed class TestApplicationHandler(IServiceProvider services) : IElementHandler
{
    /// <summary>
    /// One context over the test services serves the first window and every window opened later.
    /// </summary>
    private readonly MauiContext m_context = new(services);

    public bool HasQuit { get; private set; }

    /// <summary>
    /// There is no native view behind this handler.
    /// </summary>
    public object PlatformView => null;
    public IElement VirtualView { get; private set; }
    public IMauiContext MauiContext => m_context;

    /// <summary>
    /// The given context is ignored; MauiContext always returns the handler's own.
    /// </summary>
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void DisconnectHandler() { }

    /// <summary>
    /// The application sends its requests here by command name; a command not matched below is
    /// ignored.
    /// </summary>
    public void Invoke(string command, object args = null)
    {
        var application = (IApplication)VirtualView;
        switch (command)
        {
            case nameof(IApplication.OpenWindow):
                // The request's state is passed on, and the new window gets the lifecycle calls a
                // platform would make when it appears.
                var window = application.CreateWindow(new ActivationState(m_context, ((OpenWindowRequest)args).State));
                window.Created();
                window.Activated();
                break;
            case nameof(IApplication.CloseWindow):
                ((IWindow)args).Destroying();
                break;
            // This is the command Application.Quit sends to its handler.
            case "Terminate":
                HasQuit = true;
                break;
        }
    }

    /// <summary>
    /// Starts the application as the platform does: it gets this handler, then its first window.
    /// </summary>
    public static (MauiApplication Application, TestApplicationHandler Handler) Start(IServiceProvider services)
    {
        // The program's application service is resolved and must be a MAUI Application for this
        // cast.
        var application = (MauiApplication)services.GetRequiredService<GalriRa.Apex.Core.Controls.IApplication>();
        var handler = new TestApplicationHandler(services);
        // The handler is attached before the first window, so windows the application opens later
        // reach Invoke.
        application.Handler = handler;
        // The first window gets Created only, while windows opened through Invoke also get
        // Activated.
        var window = ((IApplication)application).CreateWindow(new ActivationState(handler.m_context));
        window.Created();
        return (application, handler);
    }
}
