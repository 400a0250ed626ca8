/*
 * Creates a record from a time region collection and its track-applied flag.
 */
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public delegate IPrimaryTimeRegionsRecord PrimaryTimeRegionsRecordFactory(
    ITimeRegionCollection timeRegions,
    bool trackApplied);
