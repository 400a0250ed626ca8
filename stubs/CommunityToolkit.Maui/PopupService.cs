// Stand-in for CommunityToolkit.Maui's IPopupService, PopupService, IPopupOptions,
// DefaultPopupOptionsSettings and IPopupResult (package not served): a popup is shown as a modal
// page holding the popup view, over the given navigation; the returned task ends when that page is
// popped, by the program or by a tap beside the popup. Only the members the program uses.
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui;

public interface IPopupOptions
{
    bool CanBeDismissedByTappingOutsideOfPopup { get; }
    Color PageOverlayColor { get; }
    Shadow? Shadow { get; }
    IShape? Shape { get; }
}

public record DefaultPopupOptionsSettings : IPopupOptions
{
    public bool CanBeDismissedByTappingOutsideOfPopup { get; init; } = true;
    public Color PageOverlayColor { get; init; } = Colors.Black.WithAlpha(0.3f);
    public Shadow? Shadow { get; init; }
    public IShape? Shape { get; init; }
}

public interface IPopupResult
{
}

public interface IPopupService
{
    Task<IPopupResult> ShowPopupAsync<T>(INavigation navigation, IPopupOptions? options = null, CancellationToken token = default);

    Task<IPopupResult> ShowPopupAsync<T>(Shell shell, IPopupOptions? options = null, IDictionary<string, object>? shellParameters = null, CancellationToken token = default);

    Task ClosePopupAsync(INavigation navigation, CancellationToken token = default);
}

public class PopupService(IServiceProvider serviceProvider) : IPopupService
{
    static readonly Dictionary<Type, Type> s_popupsByViewModel = [];

    internal static void AddPopup(Type viewModelType, Type popupType) => s_popupsByViewModel[viewModelType] = popupType;

    public Task<IPopupResult> ShowPopupAsync<T>(INavigation navigation, IPopupOptions? options = null, CancellationToken token = default) =>
        ShowAsync(typeof(T), navigation, options, null, token);

    public Task<IPopupResult> ShowPopupAsync<T>(Shell shell, IPopupOptions? options = null, IDictionary<string, object>? shellParameters = null, CancellationToken token = default) =>
        ShowAsync(typeof(T), shell.Navigation, options, shellParameters, token);

    public Task ClosePopupAsync(INavigation navigation, CancellationToken token = default) =>
        navigation.ModalStack.LastOrDefault() is PopupPage page ? page.Popup.CloseAsync(token) : Task.CompletedTask;

    async Task<IPopupResult> ShowAsync(Type type, INavigation navigation, IPopupOptions? options, IDictionary<string, object>? shellParameters, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();

        // A view model type opens the popup registered for it; a popup type opens itself.
        var popup = (Popup)serviceProvider.GetRequiredService(s_popupsByViewModel.GetValueOrDefault(type, type));
        if (shellParameters is not null && popup.BindingContext is IQueryAttributable queryAttributable)
            queryAttributable.ApplyQueryAttributes(shellParameters);

        options ??= new DefaultPopupOptionsSettings();
        if (options.Shadow is not null)
            popup.Shadow = options.Shadow;
        var page = new PopupPage(popup, options);
        var application = Application.Current;
        void OnModalPopped(object? sender, ModalPoppedEventArgs e)
        {
            if (e.Modal == page)
                page.Result.TrySetResult(new PopupResult());
        }
        if (application is not null)
            application.ModalPopped += OnModalPopped;
        try
        {
            await navigation.PushModalAsync(page, false);
            return await page.Result.Task.WaitAsync(token);
        }
        finally
        {
            if (application is not null)
                application.ModalPopped -= OnModalPopped;
        }
    }
}

/// <summary>
/// The modal page that holds a shown popup over the page overlay colour.
/// </summary>
public class PopupPage : ContentPage
{
    internal PopupPage(Popup popup, IPopupOptions options)
    {
        Popup = popup;
        popup.Page = this;
        // Behind the popup, so that only a tap beside the popup lands on it.
        var outside = new BoxView { Color = Colors.Transparent };
        outside.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(async () =>
            {
                if (popup.CanBeDismissedByTappingOutsideOfPopup)
                    await popup.CloseAsync();
            }),
        });
        Content = new Grid { Children = { outside, popup } };
        BackgroundColor = options.PageOverlayColor;
        popup.CanBeDismissedByTappingOutsideOfPopup &= options.CanBeDismissedByTappingOutsideOfPopup;
    }

    internal Popup Popup { get; }

    internal TaskCompletionSource<IPopupResult> Result { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
}

sealed class PopupResult : IPopupResult;
