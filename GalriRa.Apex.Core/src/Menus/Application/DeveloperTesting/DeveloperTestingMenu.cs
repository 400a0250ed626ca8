/*
 * Adds a "Developer Testing" entry to the app's menu bar when the class is constructed, with items
 * to open the app data folder and a testing window, plus Toasts and Errors submenus. Each item's
 * command comes from commandFactory and calls a private handler or a lambda in this class. Most
 * services are held as Lazy and are only resolved when a command first runs. The fatal-error item
 * pushes a modal window through the UI dispatcher, while the non-fatal item goes straight to the
 * dialog service.
 */
using GalriRa.UI.Windowing;
using IWindow = Microsoft.Maui.IWindow;
using GalriRa.DataAccess;
using Microsoft.Maui.Dispatching;

namespace GalriRa.Apex.Core.Menus.Application.DeveloperTesting;

/// <summary>
/// A menu containing tools for testing and debugging Apex during development.
/// </summary>
[ExcludeFromCodeCoverage]
public class DeveloperTestingMenu : IDeveloperTestingMenu
{
    private readonly IApplication m_application;
    private readonly IToastService m_toastService;
    private readonly IDialogService m_dialogService;
    private readonly Func<FatalErrorPage> m_fatalErrorPageFactory;
    /// <summary>
    /// These Lazy dependencies have Value read only inside the handlers, never in the constructor,
    /// so building the menu does not resolve them.
    /// </summary>
    private readonly Lazy<IDispatcher> m_dispatcher;
    private readonly Lazy<INavigation> m_navigation;
    private readonly Lazy<IFileSystemService> m_fileSystemService;
    private readonly Lazy<IDeviceStorageProvider> m_deviceStorageProvider;

    /// <summary>
    /// Width passed with s_height to PushAsModalWindowAsync when showing the fatal error window.
    /// </summary>
    private const int s_width = 550;

    private const int s_height = 575;

    /// <summary>
    /// Constructs a new instance of the <see cref="DeveloperTestingMenu"/> class.
    /// </summary>
    public DeveloperTestingMenu(
        IMenuBarProvider menuBarProvider,
        IToastService toastService,
        IDialogService dialogService,
        Func<FatalErrorPage> fatalErrorPageFactory,
        Lazy<INavigation> navigation,
        ICommandFactory commandFactory,
        IApplication application,
        Lazy<IDispatcher> dispatcher,
        Lazy<IFileSystemService> fileSystemService,
        Lazy<IDeviceStorageProvider> deviceStorageProvider)
    {
        m_toastService = toastService;
        m_dialogService = dialogService;
        m_fatalErrorPageFactory = fatalErrorPageFactory;
        m_navigation = navigation;
        m_application = application;
        m_dispatcher = dispatcher;
        m_fileSystemService = fileSystemService;
        m_deviceStorageProvider = deviceStorageProvider;

        // The top-level menu is registered with the provider only at the end of the constructor,
        // after all items and submenus have been added to it.
        MenuBarItem developerMenu = new() { Text = "Developer Testing" };

        MenuFlyoutItem openAppDirectoryItem =
            new()
            {
                Text = "Open app directory",
                Command = commandFactory.Create(OpenAppDirectory)
            };

        MenuFlyoutItem openTestingWindowItem =
            new()
            {
                Text = "Open Testing Window",
                Command = commandFactory.Create(OpenTestingWindow)
            };

        MenuFlyoutSubItem toastsMenu = new() { Text = "Toasts" };

        // Both toast items use text size 12 and differ only in message and ToastDuration.
        MenuFlyoutItem shortToastItem =
            new()
            {
                Text = "Short toast",
                Command = commandFactory.Create(() => ToastAsync("Hello world from a short toast", CommunityToolkit.Maui.Core.ToastDuration.Short, 12))
            };

        MenuFlyoutItem longToastItem =
            new()
            {
                Text = "Long toast",
                Command = commandFactory.Create(() => ToastAsync("Hello world from a long toast", CommunityToolkit.Maui.Core.ToastDuration.Long, 12))
            };

        MenuFlyoutSubItem errorsMenu = new() { Text = "Errors" };

        MenuFlyoutItem fatalExceptionItem =
            new()
            {
                Text = "Fatal exception",
                Command = commandFactory.Create(() => ShowFatalError())
            };

        // Called with no arguments; in DialogService this falls back to the default title and
        // message strings.
        MenuFlyoutItem nonFatalExceptionItem =
            new()
            {
                Text = "Non-fatal exception",
                Command = commandFactory.Create(() => m_dialogService.ShowNonFatalErrorDialogAsync())
            };

        // The order of these Add calls is the display order: two items, then Toasts, then Errors.
        developerMenu.Add(openAppDirectoryItem);
        developerMenu.Add(openTestingWindowItem);

        toastsMenu.Add(shortToastItem);
        toastsMenu.Add(longToastItem);

        developerMenu.Add(toastsMenu);

        errorsMenu.Add(fatalExceptionItem);
        errorsMenu.Add(nonFatalExceptionItem);

        developerMenu.Add(errorsMenu);

        menuBarProvider.MenuBarItems.Add(developerMenu);
    }

    private void OpenAppDirectory()
    {
        // The folder opened is AppDataDirectory from the device storage provider.
        m_fileSystemService.Value.OpenDirectory(m_deviceStorageProvider.Value.AppDataDirectory);
    }

    private void OpenTestingWindow()
    {
        // Reusing an open TestingWindow means repeated clicks bring the same window to the front
        // instead of opening more copies.
        IWindow? window = m_application.Windows.FirstOrDefault(w => w is TestingWindow);

        if (window is not null)
        {
            m_application.ActivateWindow(window);
        }
        else
        {
            m_application.OpenWindow(new TestingWindow());
        }
    }

    private Task ToastAsync(string message, CommunityToolkit.Maui.Core.ToastDuration duration, double textSize)
    {
        // The Show task is returned so the command can await the toast.
        return m_toastService.Make(message, duration, textSize).Show();
    }

    private void ShowFatalError()
    {
        // The push runs on the UI thread; the bool that Dispatch returns is discarded.
        _ = m_dispatcher.Value.Dispatch(
            () =>
            {
                // A new FatalErrorPage is built on each click; the first application window, cast
                // with as, becomes its owner, and the push task is not awaited, so the dispatched
                // action returns at once.
                _ = m_navigation.Value.PushAsModalWindowAsync(m_fatalErrorPageFactory(), s_width, s_height, m_application.Windows[0] as Window).ConfigureAwait(false);
            });
    }
}
