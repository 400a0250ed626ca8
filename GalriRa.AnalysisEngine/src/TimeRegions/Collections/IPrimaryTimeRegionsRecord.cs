/*
 * Pairs a time region collection with whether a track was applied to it.
 */
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public interface IPrimaryTimeRegionsRecord
{
    ITimeRegionCollection TimeRegions { get; }
    bool TrackApplied { get; }
}
