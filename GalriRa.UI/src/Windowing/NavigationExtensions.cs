using Microsoft.Maui.Controls;
using Qualefen.Extensions;

namespace GalriRa.UI.Windowing;

public static class NavigationExtensions
{
    /// <summary>
    /// Opens the page in a new <see cref="ModalWindow"/> over the parent window (none when null),
    /// sized to width and height when given.
    /// </summary>
    public static Task PushAsModalWindowAsync(this INavigation navigation, Page page, double? width = null, double? height = null, Window? parent = null)
    {
        page.ThrowIfNull();
        Application application = Application.Current!;
        ModalWindow window = new ModalWindow(page)
        {
            TargetParentIndex = parent is null ? -1 : application.Windows.ToList().IndexOf(parent),
        };
        if (width is not null)
        {
            window.Width = width.Value;
        }
        if (height is not null)
        {
            window.Height = height.Value;
        }
        application.OpenWindow(window);
        return Task.CompletedTask;
    }
}
