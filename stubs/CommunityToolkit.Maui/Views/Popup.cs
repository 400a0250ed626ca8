// Stand-in for CommunityToolkit.Maui.Views.Popup (package not served): the popup's content view,
// shown by IPopupService centred on a modal page; closing it pops that page. Only the members the
// program uses.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    public Popup()
    {
        HorizontalOptions = LayoutOptions.Center;
        VerticalOptions = LayoutOptions.Center;
    }

    /// <summary>
    /// When true, a tap on the page beside the popup closes it.
    /// </summary>
    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    internal Page? Page { get; set; }

    /// <summary>
    /// Closes the popup when it is shown; otherwise does nothing.
    /// </summary>
    internal async Task CloseAsync(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (Page is { } page && page.Navigation.ModalStack.LastOrDefault() == page)
            await page.Navigation.PopModalAsync(false);
    }
}
