using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using GalriRa.Apex.Core.Config;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Fonts;
using GalriRa.Apex.Core.Pages.Dialogs;
using GalriRa.Apex.Core.ViewModels.Pages.Dialogs;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.UI;
using GalriRa.UI.Video;
using CommunityToolkit.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using Sharpnado.Tabs;

namespace GalriRa.Apex.Core;

[SupportedOSPlatform("windows10.0.17763")]
[SupportedOSPlatform("maccatalyst15.0")]
[ExcludeFromCodeCoverage]
public static class MauiProgramExtensions
{
    public static MauiAppBuilder UseSharedMauiApp<TServiceProviderFactory>(this MauiAppBuilder builder)
        where TServiceProviderFactory : IServiceProviderFactory<ContainerBuilder>, new()
    {
        // The application is taken from the Autofac lifetime scope; the cast holds only while
        // ConfigureContainer below installs an Autofac provider.
        builder
            .UseMauiApp<IApplication>(s => ((AutofacServiceProvider)s).LifetimeScope.Resolve<IApplication>())
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

                // The second argument is the alias that styles reference, so renaming an alias
                // breaks every lookup by that name.
                fonts.AddFont("ZenriVel-Light.ttf", "gm_font_family_light");
                fonts.AddFont("ZenriVel-Regular.ttf", "gm_font_family_regular");
                fonts.AddFont("ZenriVel-Medium.ttf", "gm_font_family_medium");

                fonts.AddFont("SellaVan-Light.ttf", "gm_font_family_meltadex_zerv_light");
                fonts.AddFont("SellaVan-Regular.ttf", "gm_font_family_meltadex_zerv_regular");
                fonts.AddFont("SellaVan-Medium.ttf", "gm_font_family_meltadex_zerv_medium");
            })
            .RegisterDialogs()
            .UseMauiCommunityToolkit()
            .UseSharpnadoTabs(false, false)
            .UseConfiguredSentry()
            .ConfigureMauiHandlers(UIModule.ConfigureMauiHandlers)
            .ConfigureMauiHandlers(UIVideoPlayerModule.ConfigureMauiHandlers)
            .ConfigureContainer(new TServiceProviderFactory());

        // Runs after the builder chain is configured, replacing the system font mapping for the
        // whole process.
#if WINDOWS
        SystemFontMapper.ReplaceSystemFontMapping();
#endif

        return builder;
    }

    static MauiAppBuilder RegisterDialogs(this MauiAppBuilder builder)
    {
        // Each popup is transient with its view model, so every opening gets fresh state; the
        // loading dialog has no view model.
        builder.Services.AddTransientPopup<About, AboutViewModel>();
        builder.Services.AddTransientPopup<Error, ErrorViewModel>();
        builder.Services.AddTransientPopup<LoadingDialog>();

        return builder;
    }
}
