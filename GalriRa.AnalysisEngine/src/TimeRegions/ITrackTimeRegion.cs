/*
 * A time region that also carries the index of its track segment.
 */
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ITrackTimeRegion : Qualefen.TimeRegions.ITimeRegion
{
    int TrackSegmentIndex { get; }
}
