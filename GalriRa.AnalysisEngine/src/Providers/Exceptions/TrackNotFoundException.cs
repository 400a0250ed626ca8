/*
 * Signals a track ID with no persisted track. Only the three-argument constructor sets TrackId,
 * Outing and IsDatumOuting.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Exceptions;

public class TrackNotFoundException : Exception
{
    public TrackNotFoundException()
    {
    }

    public TrackNotFoundException(string? message)
        : base(message)
    {
    }

    public TrackNotFoundException(string? message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public TrackNotFoundException(Guid trackId, IOuting outing, bool isDatumOuting)
        : this($"Failed to find a persisted track with the ID '{trackId}'.")
    {
        TrackId = trackId;
        Outing = outing;
        IsDatumOuting = isDatumOuting;
    }

    public Guid TrackId
    {
        get;
    }

    /// <summary>
    /// Stays null when the exception is created through any of the standard constructors.
    /// </summary>
    public IOuting Outing
    {
        get;
    }

    public bool IsDatumOuting
    {
        get;
    }
}
