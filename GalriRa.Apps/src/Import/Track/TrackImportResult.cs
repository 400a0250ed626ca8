/*
 * Pairs a track import's success flag with the resulting track in an immutable record struct;
 * Deconstruct unpacks both as a tuple.
 */
using GalriRa.Geo.Tracks;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apps.Import.Track;

[ExcludeFromCodeCoverage]
public readonly record struct TrackImportResult
{
    public TrackImportResult(bool Success, ITrack Track)
    {
        this.Success = Success;
        this.Track = Track;
    }

    public bool Success { get; init; }

    public ITrack Track { get; init; }

    public void Deconstruct(out bool Success, out ITrack Track)
    {
        Success = this.Success;
        Track = this.Track;
    }
}
