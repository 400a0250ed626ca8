using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Input;
using Qualefen.Logging;

namespace GalriRa.Apex.Core.ViewModels.DeveloperTesting;

/// <summary>
/// View model for the testing page used to test logging and crashing.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class LoggerTestingViewModel
{
    private readonly ILogger m_logger;


    /// <summary>
    /// Constructor.
    /// </summary>
    public LoggerTestingViewModel(
        ILogger logger)
    {
        m_logger = logger;
    }

    /// <summary>
    /// Logs a debug message.
    /// </summary>
    [RelayCommand]
    private void LogDebug()
    {
        m_logger.Log(LogSeverity.Debug, "I have logged a debug message.");
    }

    /// <summary>
    /// Logs an information message.
    /// </summary>
    [RelayCommand]
    private void LogInfo()
    {
        m_logger.Log(LogSeverity.Information, "I have logged an information message.");
    }

    /// <summary>
    /// Logs an event message.
    /// </summary>
    [RelayCommand]
    private void LogEvent()
    {
        // Event messages carry string key/value properties alongside the message text.
        m_logger.LogEvent("I have logged an event message.", new Dictionary<string, string>()
        {
            { "key1", @"value1" },
            { "key2", @"value2" }
        });
    }

    /// <summary>
    /// Logs a warning message.
    /// </summary>
    [RelayCommand]
    private void LogWarning()
    {
        m_logger.Log(LogSeverity.Warning, "I have logged a warning message.");
    }

    /// <summary>
    /// Logs an error message.
    /// </summary>
    [RelayCommand]
    private void LogError()
    {
        m_logger.Log(LogSeverity.Error, "I have logged an error message.");
    }

    /// <summary>
    /// Logs a critical message.
    /// </summary>
    [RelayCommand]
    private void LogCritical()
    {
        m_logger.Log(LogSeverity.Critical, "I have logged a critical message.");
    }

    /// <summary>
    /// Logs a message with an exception.
    /// </summary>
    [RelayCommand]
    private void LogException()
    {
        // Logged without being sent as a crash report; contrast with LogCriticalException below.
        m_logger.LogException(new InvalidOperationException(@"An exception logged as a breadcrumb."));
    }

    /// <summary>
    /// Logs a message with an exception and sends a critical message to Sentry.
    /// </summary>
    [RelayCommand]
    private void LogCriticalException()
    {
        // Critical exceptions are reported to Sentry while the app keeps running.
        m_logger.LogCriticalException(new InvalidOperationException(@"A critical exception sent to Sentry."));
    }

    /// <summary>
    /// Throws an unhandled exception thus causing a crash that will be sent to Sentry.
    /// </summary>
    [SuppressMessage(
        "ReSharper",
        "ThrowingExceptionInFinallyBlock",
        Justification = "We are causing a crash intentionally here.")]
    [RelayCommand]
    private void CauseCrash()
    {
        // Nothing catches this, so it reaches the app's unhandled-exception path and ends the
        // process, which lets crash reporting be tested end to end.
        throw new InvalidOperationException(@"An unhandled exception that crashes the app.");
    }
}
