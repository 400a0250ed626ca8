// Stand-in for CommunityToolkit.Maui's builder and service-collection extensions (package not
// served): registers the popup service, and each popup with its view model.
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IPopupService, PopupService>();
        return builder;
    }
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddTransientPopup<TPopup>(this IServiceCollection services)
        where TPopup : Popup =>
        services.AddTransient<TPopup>();

    /// <summary>
    /// Showing <typeparamref name="TViewModel"/> through <see cref="IPopupService"/> opens a
    /// <typeparamref name="TPopup"/>, which takes the view model as its binding context.
    /// </summary>
    public static IServiceCollection AddTransientPopup<TPopup, TViewModel>(this IServiceCollection services)
        where TPopup : Popup
        where TViewModel : class
    {
        PopupService.AddPopup(typeof(TViewModel), typeof(TPopup));
        return services.AddTransient<TPopup>().AddTransient<TViewModel>();
    }
}
