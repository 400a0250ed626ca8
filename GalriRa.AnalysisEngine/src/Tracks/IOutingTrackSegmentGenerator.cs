/*
 * Declares generation of track segments from an outing's data and a collection of secondary time
 * regions. Each overload returns a tuple that pairs a Generated flag with the segment list, and
 * the newer overload adds a joinEnds flag.
 */
namespace GalriRa.AnalysisEngine.Tracks;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.TimeRegions;

public interface IOutingTrackSegmentGenerator
{
    /// <summary>
    /// Marked obsolete in favour of the overload that takes joinEnds, so callers should move to
    /// that overload.
    /// </summary>
    [Obsolete("Use TryGenerateTrackSegmentsAsync(IOutingDataProvider, ITimeRegionCollection, bool, CancellationToken) instead.")]
    Task<(bool Generated, IReadOnlyList<ITrackSegment> TrackSegments)> TryGenerateTrackSegmentsAsync(IOutingDataProvider outingDataProvider, ITimeRegionCollection secondaryTimeRegions, CancellationToken cancellationToken = default);

    /// <summary>
    /// Callers choose joinEnds; the implementation decides what it does.
    /// </summary>
    Task<(bool Generated, IReadOnlyList<ITrackSegment> TrackSegments)> TryGenerateTrackSegmentsAsync(IOutingDataProvider outingDataProvider, ITimeRegionCollection secondaryTimeRegions, bool joinEnds, CancellationToken cancellationToken = default);
}
