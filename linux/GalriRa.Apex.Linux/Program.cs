using GalriRa.Apex.Core;
using GalriRa.Apex.Linux.Platform;
using GalriRa.UI.Video.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace GalriRa.Apex.Linux;

/// <summary>
/// The Linux head: stands where the Windows head's WinUI App stands. It builds the MauiApp as the
/// Windows MauiProgram does, creates the application and its window as the platform does, and runs
/// one UI thread until the application quits, with the display and input stand-ins in place of a
/// screen, mouse and keyboard.
/// </summary>
public static class Program
{
    /// <summary>
    /// The longest wait for the application to settle: at the start, and after a command (work
    /// that goes on longer, such as playback, is shown as it stands; `wait` gives it more time).
    /// </summary>
    private static readonly TimeSpan s_startTimeout = TimeSpan.FromSeconds(60);
    private static readonly TimeSpan s_commandTimeout = TimeSpan.FromSeconds(5);

    public static MauiApp CreateMauiApp() =>
        MauiApp
            .CreateBuilder()
            .UseSharedMauiApp<LinuxServiceProviderFactory>()
            .ConfigureMauiHandlers(handlers => handlers.AddHandler<VideoPlayer, TimedVideoPlayerHandler>())
            .Build();

    public static int Main(string[] args)
    {
        var ui = UiThread.Current;
        DispatcherProvider.SetCurrent(ui);

        WindowManager windows;
        Screen screen;
        Commands commands;
        try
        {
            (windows, screen, commands) = ui.Run(() =>
            {
                var mauiApp = CreateMauiApp();
                var context = new MauiContext(mauiApp.Services);
                var application = (Application)mauiApp.Services.GetRequiredService<IApplication>();
                var manager = new WindowManager();
                manager.SetMauiContext(context);
                application.Handler = manager;
                manager.Open();

                var shown = new Screen(application, context);
                // The renderer's pass: views shown get their handlers.
                var layoutPass = ui.CreateTimer();
                layoutPass.Interval = TimeSpan.FromMilliseconds(100);
                layoutPass.Tick += (_, _) => shown.AttachHandlers();
                layoutPass.Start();
                return (manager, shown, new Commands(application, shown));
            });
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"The application could not start: {e}");
            return 1;
        }

        Show(ui, windows, screen, s_startTimeout);
        while (!windows.Quitting.IsCompleted)
        {
            var read = Task.Run(Console.In.ReadLine);
            if (Task.WaitAny(read, windows.Quitting) == 1)
                break;
            var line = read.Result;
            if (line is null)
            {
                ui.Run(() => commands.Run("quit", ""));
                break;
            }
            Terminal.WriteLine($"> {line}");
            if (Terminal.HasPendingPrompt)
            {
                Terminal.Answer(line);
            }
            else
            {
                var parts = line.Trim().Split(' ', 2);
                var (command, argument) = (parts[0], parts.Length > 1 ? parts[1].Trim() : "");
                switch (command)
                {
                    case "":
                        continue;
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(argument, System.Globalization.CultureInfo.InvariantCulture, out var seconds) ? seconds : 1));
                        break;
                    case "show":
                        break;
                    default:
                        try
                        {
                            if (ui.Run(() => commands.Run(command, argument)) is { } message)
                                Terminal.WriteLine(message);
                        }
                        catch (Exception e)
                        {
                            Terminal.WriteLine($"{command} failed: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}");
                        }
                        break;
                }
            }
            Show(ui, windows, screen, s_commandTimeout);
        }
        ui.Stop();
        return 0;
    }

    /// <summary>
    /// Waits until the application has settled (no work on the UI thread or the thread pool for a
    /// moment, or a dialog waiting for its answer), then prints the windows.
    /// </summary>
    private static void Show(UiThread ui, WindowManager windows, Screen screen, TimeSpan timeout)
    {
        var waited = System.Diagnostics.Stopwatch.StartNew();
        var quiet = System.Diagnostics.Stopwatch.StartNew();
        using var process = System.Diagnostics.Process.GetCurrentProcess();
        var cpu = process.TotalProcessorTime;
        while (waited.Elapsed < timeout && !Terminal.HasPendingPrompt && !windows.Quitting.IsCompleted && quiet.ElapsedMilliseconds < 400)
        {
            Thread.Sleep(50);
            process.Refresh();
            // Background work shows as processor time; timers that tick now and then use little.
            if (ui.IdleMilliseconds < 50 || ThreadPool.PendingWorkItemCount > 0 || (process.TotalProcessorTime - cpu).TotalMilliseconds > 10)
                quiet.Restart();
            cpu = process.TotalProcessorTime;
        }
        if (windows.Quitting.IsCompleted)
            return;
        try
        {
            Terminal.WriteLine(ui.Run(screen.Render));
        }
        catch (Exception e)
        {
            // A page that fails to build is reported, and the windows stay open.
            Terminal.WriteLine($"The display failed: {e}");
        }
    }
}
