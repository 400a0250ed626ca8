using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Services;
using GalriRa.Apex.Core.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using Qualefen.Input;
using Sentry;

namespace GalriRa.Apex.Core.ViewModels.Pages;

/// <summary>
/// The fatal error page: the user may send feedback with the captured crash report; either button
/// closes the page's window, which ends the application.
/// </summary>
public class FatalErrorViewModel : ObservableObject, IFatalErrorViewModel
{
    private readonly IExceptionHandlerService m_exceptionHandlerService;
    private readonly IHub m_sentryHub;
    private readonly IApplication m_application;
    private string m_userFeedbackMessage = string.Empty;

    public FatalErrorViewModel(IExceptionHandlerService exceptionHandlerService, IHub sentryHub, IApplication application, ICommandFactory commandFactory)
    {
        m_exceptionHandlerService = exceptionHandlerService;
        m_sentryHub = sentryHub;
        m_application = application;
        SendReportCommand = commandFactory.Create(SendReport);
        CloseCommand = commandFactory.Create(Close);
    }

    public string UserFeedbackMessage
    {
        get => m_userFeedbackMessage;
        set => SetProperty(ref m_userFeedbackMessage, value);
    }

    public ICommand SendReportCommand { get; }

    public ICommand CloseCommand { get; }

    private void SendReport()
    {
        // Feedback is attached to the captured crash event; without text or event nothing is sent.
        if (m_exceptionHandlerService.CapturedExceptionSentryId is { } eventId && !string.IsNullOrWhiteSpace(UserFeedbackMessage))
        {
            m_sentryHub.CaptureFeedback(new SentryFeedback(UserFeedbackMessage, associatedEventId: eventId));
        }

        Close();
    }

    private void Close()
    {
        if (m_application.Windows.FirstOrDefault(w => (w as Window)?.Page is FatalErrorPage) is { } window)
        {
            m_application.CloseWindow(window);
        }
    }
}
