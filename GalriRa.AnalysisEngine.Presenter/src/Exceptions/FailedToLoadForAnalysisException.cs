/*
 * Signals that an outing could not be loaded for analysis, and records that outing and whether it
 * was the datum outing or the primary one. The outing-based constructors build the message from
 * both values, so callers only supply the reason.
 */
using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Presenter.Exceptions;

public sealed class FailedToLoadForAnalysisException : Exception
{
    public FailedToLoadForAnalysisException()
    { }
    public FailedToLoadForAnalysisException(string message) : base(message)
    { }
    public FailedToLoadForAnalysisException(string message, Exception innerException) : base(message, innerException)
    { }

    /// <summary>
    /// Falls back to "Unknown error." as the reason, so the message reads "Failed to load the
    /// primary outing '&lt;Id&gt;' for analysis: Unknown error." when isDatumOuting is false.
    /// </summary>
    public FailedToLoadForAnalysisException(IOuting outing, bool isDatumOuting) : this("Unknown error.", outing, isDatumOuting)
    {
        Outing = outing;
        IsDatumOuting = isDatumOuting;
    }
    /// <summary>
    /// Reads outing.Id while building the message, so a null outing throws NullReferenceException
    /// here instead of producing this exception.
    /// </summary>
    public FailedToLoadForAnalysisException(string message, IOuting outing, bool isDatumOuting) :
        this($"Failed to load the {(isDatumOuting ? "datum" : "primary")} outing '{outing.Id}' for analysis: {message}")
    {
        Outing = outing;
        IsDatumOuting = isDatumOuting;
    }
    public FailedToLoadForAnalysisException(string message, IOuting outing, bool isDatumOuting, Exception innerException) :
        this($"Failed to load the {(isDatumOuting ? "datum" : "primary")} outing '{outing.Id}' for analysis: {message}", innerException)
    {
        Outing = outing;
        IsDatumOuting = isDatumOuting;
    }

    public IOuting Outing { get; }
    public bool IsDatumOuting { get; }
}
