using Autofac;
using GalriRa.Apex.Core;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Linux.Platform;
using GalriRa.Apps.Persistence;
using GalriRa.DataAccess;
using GalriRa.Drawing;
using GalriRa.Overlays;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Windows;
using GalriRa.Overlays.Windows.Layout;
using GalriRa.Persistence;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace GalriRa.Apex.Linux;

/// <summary>
/// Registers the Linux counterparts of what the Windows head's WindowsServiceProviderFactory
/// registers, and the platform services that MAUI does not provide on plain net10.0 (the core
/// registrations of those call MAUI's static defaults, which throw there and cannot be replaced).
/// </summary>
public class LinuxServiceProviderFactory : CoreServiceProviderFactory
{
    public override ContainerBuilder CreateBuilder(IServiceCollection services)
    {
        var builder = base.CreateBuilder(services);

        builder.RegisterModule<WindowsOverlaysModule>();
        builder.RegisterType<RenderedOverlayFactory>().As<IRenderedOverlayFactory>().InstancePerLifetimeScope();
        // Frames are composed as on Windows, by WindowsExportCompositor (registered by
        // WindowsOverlaysModule), which draws onto the frame without clearing the overlay's area.
        builder.RegisterType<FfmpegVideoOverlayer>()
            .As<IVideoOverlayer>()
            .WithParameter(
                (p, c) => p.ParameterType == typeof(OverlayCompositorFactory<ICanvas>),
                (p, c) =>
                {
                    var exportCompositorFactory = c.Resolve<Func<IOverlayLayoutContainer, WindowsExportCompositor>>();
                    return new OverlayCompositorFactory<ICanvas>(container => exportCompositorFactory(container));
                })
            .SingleInstance();

        builder.RegisterType<LinuxMp4FileDragDropBehaviour>().As<IMp4FileDragDropBehaviour>().SingleInstance();
        builder.RegisterType<LinuxFileSystemService>().As<IFileSystemService>().SingleInstance();
        builder.RegisterType<LinuxWindowingService>().As<IWindowingService>().SingleInstance();

        builder.RegisterInstance(UiThread.Current).As<Qualefen.Threading.IDispatcher>().ExternallyOwned();
        builder.RegisterType<UserFolders>().As<IDeviceStorageProvider>().SingleInstance();
        builder.RegisterType<FileSettingsStorage>().As<ISettingsStorage>().SingleInstance();
        builder.RegisterType<FileSecureStorage>().As<GalriRa.Persistence.ISecureStorage>().SingleInstance();
        builder.RegisterType<TerminalFilePicker>().As<IFilePicker>().SingleInstance();
        builder.RegisterType<TerminalBrowser>().As<IBrowser>().SingleInstance();
        builder.RegisterType<HeadAppInfo>().As<IAppInfo>().SingleInstance();
        builder.RegisterInstance<Func<Page, Microsoft.Maui.Controls.Internals.AlertArguments, Task<bool>>>(TerminalAlert.ShowAsync)
            .Keyed<Func<Page, Microsoft.Maui.Controls.Internals.AlertArguments, Task<bool>>>(TerminalAlert.ServiceKey);

        return builder;
    }
}
