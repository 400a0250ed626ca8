// Stand-in for the platform's application handler and native windows (WinUI's ApplicationHandler,
// WindowHandler and MauiWinUIWindow): it opens a window the way the platform does
// (IApplication.CreateWindow with the request's state, then the window's Created and Activated,
// the window before it Deactivated), brings one to the front (Activated), closes one
// (Deactivated, Destroying) and ends the UI thread when the application quits. Windows have no
// pixels; the display prints them.
using Microsoft.Maui.Handlers;

namespace GalriRa.Apex.Linux.Platform;

public class WindowManager : ElementHandler<IApplication, object>
{
    private static readonly CommandMapper<IApplication, WindowManager> s_commands = new(ElementCommandMapper)
    {
        [nameof(IApplication.OpenWindow)] = (handler, _, args) => handler.Open((args as OpenWindowRequest)?.State),
        [nameof(IApplication.CloseWindow)] = (handler, _, args) => handler.Close(args as IWindow),
        [nameof(IApplication.ActivateWindow)] = (handler, _, args) => handler.Activate(args as IWindow),
        ["Terminate"] = (handler, _, _) => handler.Quit(),
    };

    private readonly HashSet<IWindow> m_destroying = [];
    private IWindow? m_active;
    private readonly TaskCompletionSource m_quit = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public WindowManager() : base(ElementMapper, s_commands)
    {
    }

    /// <summary>
    /// Completes when the application has quit.
    /// </summary>
    public Task Quitting => m_quit.Task;

    /// <summary>
    /// The window in front, which has the focus.
    /// </summary>
    public IWindow? Active => m_active;

    public IWindow Open(IPersistedState? state = null)
    {
        var window = VirtualView.CreateWindow(new ActivationState(MauiContext!, state ?? new PersistedState()));
        var windowHandler = new WindowHandler();
        windowHandler.SetMauiContext(MauiContext!);
        window.Handler = windowHandler;
        window.Created();
        Activate(window);
        return window;
    }

    public void Close(IWindow? window)
    {
        // A window already closing stays closing (the fatal error page's window closes the main
        // window, which closes the others).
        if (window is null || !VirtualView.Windows.Contains(window) || m_destroying.Contains(window))
            return;
        if (window == m_active)
        {
            window.Deactivated();
            m_active = null;
        }
        m_destroying.Add(window);
        window.Destroying();
        m_destroying.Remove(window);
        // The last window opened before it becomes the active one; closing the last window ends the
        // application, as on the platform.
        if (VirtualView.Windows.LastOrDefault(w => !m_destroying.Contains(w)) is { } next)
            Activate(next);
        else if (m_destroying.Count == 0)
            Quit();
    }

    public void Quit()
    {
        m_active?.Deactivated();
        m_active = null;
        foreach (var window in VirtualView.Windows.Reverse().ToArray())
            if (VirtualView.Windows.Contains(window))
                window.Destroying();
        m_quit.TrySetResult();
    }

    public void Activate(IWindow? window)
    {
        if (window is null || window == m_active)
            return;
        m_active?.Deactivated();
        m_active = window;
        window.Activated();
    }

    protected override object CreatePlatformElement() => new();

    /// <summary>
    /// The native window's part: it holds the context that the window's pages are made in.
    /// </summary>
    private sealed class WindowHandler() : ElementHandler<IWindow, object>(s_mapper, ElementCommandMapper)
    {
        /// <summary>
        /// The native window gives its page a native view; a content page gets a stand-in, so that
        /// it is enabled as on the platform (its alerts are shown, not held back).
        /// </summary>
        private static readonly PropertyMapper<IWindow, WindowHandler> s_mapper = new(ElementMapper)
        {
            [nameof(IWindow.Content)] = (_, window) =>
            {
                if (window.Content is ContentPage { Handler: null } page)
                    page.Handler = new PageHandler();
            },
        };

        protected override object CreatePlatformElement() => new();
    }

    private sealed class PageHandler() : ViewHandler<IView, object>(ViewMapper)
    {
        protected override object CreatePlatformView() => new();
    }
}
