using Color = Microsoft.Maui.Graphics.Color;
using Sentry;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.Services;

/// <summary>
/// Provides methods for showing and dismissing dialogs.
/// </summary>
/// <remarks>
/// Constructs a new instance of the <see cref="DialogService"/> class.
/// </remarks>
/// <param name="popupService">
/// The popup service that will handle the popup presentation.
/// </param>
/// <param name="sentryHub">
/// Responsible for the capturing and transmission of events to the Sentry service.
/// </param>
/// <param name="navigation">
/// Responsible for stacking pages and modal windows to build the app's navigation structure.
/// </param>
/// <param name="dispatcher">
/// Responsible for invoking actions on the main thread.
/// </param>
/// <param name="logger">
/// A logger instance.
/// </param>
/// <param name="application">
/// The application.
/// </param>
public class DialogService(IPopupService popupService, IHub sentryHub, Lazy<INavigation> navigation, IDispatcher dispatcher, ILogger logger, IApplication application) : IDialogService
{
    private readonly IPopupService m_popupService = popupService;
    private readonly IHub m_sentryHub = sentryHub;
    private readonly Lazy<INavigation> m_navigation = navigation;
    private readonly IDispatcher m_dispatcher = dispatcher;
    private readonly ILogger m_logger = logger;
    /// <summary>
    /// Loading popup options leave tap-outside dismissal at its default, unlike the error dialog
    /// options below.
    /// </summary>
    private readonly DefaultPopupOptionsSettings m_loadingPopupOptions = new()
    {
        PageOverlayColor = (Color)application.Resources["SmokeFillColorDefault"],
        Shadow = null,
        Shape = null
    };
    private readonly DefaultPopupOptionsSettings m_defaultPopupOptions = new()
    {
        CanBeDismissedByTappingOutsideOfPopup = false,
        PageOverlayColor = (Color)application.Resources["SmokeFillColorDefault"],
        Shadow = null,
        Shape = null
    };

    private bool m_isLoadingPopupVisible;

    /// <inheritdoc />
    public async Task ShowLoadingPopupAsync(CancellationToken cancellationToken = default)
    {
        // Only one loading popup is tracked, so a second call while one is showing returns at once
        // without waiting.
        if (m_isLoadingPopupVisible)
        {
            return;
        }

        try
        {
            using CancellationTokenRegistration registration = cancellationToken.Register(async () => { await DismissLoadingPopupAsync().ConfigureAwait(false); });

            // Set before the popup is shown so that a cancellation during the show finds the flag
            // set and dismisses the popup.
            m_isLoadingPopupVisible = true;
            m_logger.Log(LogSeverity.Debug, $"Showing loading popup.");
            // The awaited task covers the popup's whole lifetime, so this method only returns once
            // the popup has closed or been cancelled.
            _ = await m_dispatcher.InvokeAsync(
                async () => await m_popupService.ShowPopupAsync<LoadingDialog>(m_navigation.Value, m_loadingPopupOptions, cancellationToken).ConfigureAwait(false)).ConfigureAwait(false);

            // The popup has closed, whether dismissed here or by the user.
            m_isLoadingPopupVisible = false;
        }
        catch (TaskCanceledException)
        {
        }
    }

    /// <inheritdoc />
    public async Task DismissLoadingPopupAsync()
    {
        // Only dismiss a loading popup if one is visible.
        if (!m_isLoadingPopupVisible)
        {
            return;
        }

        await m_dispatcher.InvokeAsync(
            () =>
            {
                // Pops the top modal page, which is assumed to be the loading popup; the pop
                // itself is not awaited.
                _ = m_navigation.Value.PopModalAsync().ConfigureAwait(false);
            }).ConfigureAwait(false);

        // Cleared only after the pop has been dispatched, so calling twice in a row pops just
        // once.
        m_isLoadingPopupVisible = false;

        m_logger.Log(LogSeverity.Debug, $"Loading popup dismissed.");
    }

    /// <inheritdoc />
    public Task ShowNonFatalErrorDialogAsync(
        Exception? exception,
        string? title = null,
        CancellationToken cancellationToken = default)
    {
        string? message = null;

        // Only a HelpfulException with details supplies the message; otherwise the default message
        // is used.
        if (exception is HelpfulException helpfulException && helpfulException.AdditionalDetails is not null)
        {
            message = helpfulException.AdditionalDetails;
        }

        return ShowNonFatalErrorDialogAsync(title, message, cancellationToken);
    }

    /// <inheritdoc />
    public Task ShowNonFatalErrorDialogAsync(
        string? title = null,
        string? message = null,
        CancellationToken cancellationToken = default)
    {
        title ??= Strings.NonFatalErrorDialog_DefaultTitle;
        message ??= Strings.NonFatalErrorDialog_DefaultMessage;

        var parameters = new Dictionary<string, object>()
        {
            { nameof(ErrorViewModel.Title), title },
            { nameof(ErrorViewModel.Message), message }
        };

        // Records a warning breadcrumb holding the title and message, so the dialog shows up in
        // any later Sentry event.
        m_sentryHub.AddBreadcrumb(
            message: "Non-fatal dialog shown",
            category: "dialog",
            type: "ui",
            data: parameters.ToDictionary(v => v.Key, v => v.Value.ToString()!),
            level: BreadcrumbLevel.Warning);

        // The application's shell is the main window's page; Shell.Current cannot tell it while
        // another window (the export window) is the active one.
        return m_dispatcher.InvokeAsync(() => m_popupService.ShowPopupAsync<ErrorViewModel>(
            (Shell)Application.Current!.Windows[0].Page!,
            m_defaultPopupOptions,
            parameters,
            cancellationToken));
    }
}
