using GalriRa.UI.Windowing;
using Microsoft.Maui.ApplicationModel;
using Sentry;
using Sentry.Protocol;
using Microsoft.Maui.Dispatching;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// Handles unhandled exceptions raised by the app.
/// </summary>
[ExcludeFromCodeCoverage]
public class ExceptionHandlerService : IExceptionHandlerService
{
    private readonly Lazy<ILogger> m_logger;
    private readonly Lazy<IDispatcher> m_dispatcher;
    private readonly Lazy<IApplication> m_application;
    private readonly Lazy<INavigation> m_navigation;
    private readonly Lazy<IHub> m_hub;
    private readonly Func<FatalErrorPage> m_fatalErrorPageFactory;

    private const int s_width = 550;

    private const int s_height = 575;

    /// <summary>
    /// Constructs a new instance of the <see cref="ExceptionHandlerService"/> class.
    /// </summary>
    /// <param name="application">The app.</param>
    /// <param name="navigation">Responsible for stacking pages and modal windows to build the app's navigation structure.</param>
    /// <param name="sentryHub">Responsible for the capturing and transmission of events to the Sentry service.</param>
    /// <param name="fatalErrorPageFactory">A factory object that can be invoked to create instances of <see cref="FatalErrorPage"/>.</param>
    /// <param name="logger">A logger object that can log diagnostic information.</param>
    /// <param name="dispatcher">Responsible for invoking actions on the main thread.</param>
    public ExceptionHandlerService(
        Lazy<IApplication> application,
        Lazy<INavigation> navigation,
        Lazy<IHub> sentryHub,
        Func<FatalErrorPage> fatalErrorPageFactory,
        Lazy<ILogger> logger,
        Lazy<IDispatcher> dispatcher)
    {
        m_application = application;
        m_navigation = navigation;
        m_hub = sentryHub;
        m_fatalErrorPageFactory = fatalErrorPageFactory;
        m_logger = logger;
        m_dispatcher = dispatcher;
    }

    /// <inheritdoc />
    public SentryId? CapturedExceptionSentryId { get; private set; }

    /// <inheritdoc />
    public void Start()
    {
        AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
        TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

#if WINDOWS
        if (WinUIApplication.Current is not null)
        {
            // WinUI exceptions are only caught when a WinUI application exists; otherwise just a
            // warning is logged.
            WinUIApplication.Current.UnhandledException += OnWinUIUnhandledException;
        }
        else
        {
            m_logger.Value.Log(LogSeverity.Warning, $"Failed to register Microsoft.UI.Xaml.Application.UnhandledException event to {nameof(ExceptionHandlerService)}");
        }
#endif
    }

    /// <inheritdoc />
    public void Stop()
    {
        AppDomain.CurrentDomain.UnhandledException -= OnDomainUnhandledException;
        TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;

#if WINDOWS
        if (WinUIApplication.Current is not null)
        {
            WinUIApplication.Current.UnhandledException -= OnWinUIUnhandledException;
        }
#endif
    }

    private void HandleException(Exception exception)
    {
        try
        {
            // Handlers are removed first so that an exception thrown while handling this one does
            // not come back in here.
            Stop();

            // Don't show the fatal error page if one is already open.
            if (m_application.Value.Windows.Any(w => (w as Window)?.Page is FatalErrorPage))
            {
                return;
            }

            // Capture the exception
            exception.Data[Mechanism.HandledKey] = false;
            // Marking the exception as unhandled lets Sentry report it as a crash rather than a
            // handled error.
            CapturedExceptionSentryId = m_hub.Value.CaptureException(exception, scope => scope.SetExtra("captured_programatically", nameof(ExceptionHandlerService)));

            // Show fatal error page
            FatalErrorPage page = m_fatalErrorPageFactory();

            // The page is created on the calling thread, but the window is pushed on the UI
            // thread.
            _ = m_dispatcher.Value.Dispatch(() =>
            {
                _ = m_navigation.Value.PushAsModalWindowAsync(page, s_width, s_height, m_application.Value.Windows[0] as Window).ConfigureAwait(false);
            });

            // Wait for user to acknowledge the fatal exception before closing the app. Off the UI
            // thread is where the dispatcher requires a dispatch (MainThread throws on plain .NET).
            if (m_dispatcher.Value.IsDispatchRequired)
            {
                // Off the UI thread, this blocks until the user dismisses the window, which keeps
                // the process alive until then. On the UI thread, blocking would deadlock the
                // dispatched push, so the wait is skipped.
                page.WaitForUserToDismissWindows.Wait();
            }
        }
        catch (Exception ex)
        {
            m_logger.Value.Log(LogSeverity.Critical, "Failed to handle an unhandled exception.");
            m_logger.Value.LogCriticalException(ex);
            // Rethrown after logging so that a failure during handling is not silently lost.
            throw;
        }
    }

    private void OnDomainUnhandledException(object? sender, UnhandledExceptionEventArgs args)
    {
        // ExceptionObject may be a non-Exception object, which is ignored here.
        if (args.ExceptionObject is Exception exception)
        {
            HandleException(exception);
        }
    }

    private void OnUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs args)
    {
        // Mark the exception as handled, so the process doesn't crash unexpectedly.
        args.SetObserved();

        HandleException(args.Exception);
    }

#if WINDOWS
    private void OnWinUIUnhandledException(object sender, Microsoft.UI.Xaml.UnhandledExceptionEventArgs args)
    {
        // Mark the exception as handled, so the process doesn't crash unexpectedly.
        args.Handled = true;

        HandleException(args.Exception);
    }
#endif
}
