// Stand-in for the platform's application handler and native windows (WinUI's ApplicationHandler,
// WindowHandler and MauiWinUIWindow): it opens a window the way the platform does (IApplication.CreateWindow with
// the request's state, then the window's Created and Activated), closes one (Deactivated,
// Destroying) and ends the UI thread when the application quits. Windows have no pixels; the
// display prints them.
using Microsoft.Maui.Handlers;

namespace GalriRa.Apex.Linux.Platform;

public class WindowManager : ElementHandler<IApplication, object>
{
    private static readonly CommandMapper<IApplication, WindowManager> s_commands = new(ElementCommandMapper)
    {
        [nameof(IApplication.OpenWindow)] = (handler, _, args) => handler.Open((args as OpenWindowRequest)?.State),
        [nameof(IApplication.CloseWindow)] = (handler, _, args) => handler.Close(args as IWindow),
        ["Terminate"] = (handler, _, _) => handler.Quit(),
    };

    private readonly TaskCompletionSource m_quit = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public WindowManager() : base(ElementMapper, s_commands)
    {
    }

    /// <summary>
    /// Completes when the application has quit.
    /// </summary>
    public Task Quitting => m_quit.Task;

    public IWindow Open(IPersistedState? state = null)
    {
        var window = VirtualView.CreateWindow(new ActivationState(MauiContext!, state ?? new PersistedState()));
        var windowHandler = new WindowHandler();
        windowHandler.SetMauiContext(MauiContext!);
        window.Handler = windowHandler;
        window.Created();
        window.Activated();
        return window;
    }

    public void Close(IWindow? window)
    {
        if (window is null)
            return;
        window.Deactivated();
        window.Destroying();
        // The main window closing ends the application, as closing the last window does on the
        // platform.
        if (!VirtualView.Windows.Any())
            Quit();
    }

    public void Quit()
    {
        foreach (var window in VirtualView.Windows.Reverse().ToArray())
        {
            if (!VirtualView.Windows.Contains(window))
                continue;
            window.Deactivated();
            window.Destroying();
        }
        m_quit.TrySetResult();
    }

    protected override object CreatePlatformElement() => new();

    /// <summary>
    /// The native window's part: it holds the context that the window's pages are made in.
    /// </summary>
    private sealed class WindowHandler() : ElementHandler<IWindow, object>(ElementMapper, ElementCommandMapper)
    {
        protected override object CreatePlatformElement() => new();
    }
}
