using GalriRa.Apex.Core;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.WinUI.Overlays;
using Autofac;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.UI.Xaml.Media;
using SkiaSharp.Views.Maui.Controls.Hosting;
using GalriRa.Overlays.Windows;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.WinUI.Controls;
using GalriRa.Apex.WinUI.Services;
using GalriRa.Overlays.Windows.Pipeline;
using GalriRa.Overlays.Windows.Layout;
using GalriRa.Overlays.Layout;

namespace GalriRa.Apex.WinUI;

/// <summary>
/// Provides application-specific behavior to supplement the default application class.
/// </summary>
public partial class App : MauiWinUIApplication
{
    /// <summary>
    /// Initializes the singleton application object.  This is the first line of authored code
    /// executed, and as such is the logical equivalent of main() or WinMain().
    /// </summary>
    public App()
    {
        InitializeComponent();
    }

    protected override MauiApp CreateMauiApp() =>
        MauiProgram.CreateMauiApp();
}

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        return MauiApp
            .CreateBuilder()
            .UseSkiaSharp()
            .UseSharedMauiApp<WindowsServiceProviderFactory>()
            .ConfigureLifecycleEvents(evts =>
            {
#if WINDOWS
                evts.AddWindows(wndLifeCycleBuilder =>
                {
                    wndLifeCycleBuilder.OnWindowCreated(window =>
                    {
                        window.SystemBackdrop = new MicaBackdrop
                        {
                            Kind = Microsoft.UI.Composition.SystemBackdrops.MicaKind.Base
                        };
                    });
                });
#endif
            })
            .Build();
    }
}

public class WindowsServiceProviderFactory : CoreServiceProviderFactory
{
    public override ContainerBuilder CreateBuilder(IServiceCollection services)
    {
        var builder = base.CreateBuilder(services);

        builder.RegisterModule<WindowsOverlaysModule>();
        builder.RegisterModule<WindowsOverlaysExportModule>();
        builder.RegisterType<CompositorDefinitionConstructor>().As<ICompositorDefinitionConstructor>().SingleInstance();
        builder.RegisterType<RenderedOverlayFactory>().As<IRenderedOverlayFactory>().InstancePerLifetimeScope();

        builder.RegisterType<WindowsMp4FileDragDropBehaviour>().As<IMp4FileDragDropBehaviour>().SingleInstance();
        builder.RegisterType<FileSystemService>().As<IFileSystemService>().SingleInstance();
        builder.RegisterType<WindowingService>().As<IWindowingService>().SingleInstance();

        return builder;
    }
}
