/*
 * Creates a secondary time region record keyed by a time range and a track definition.
 */
using Qualefen.Data;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public delegate ISecondaryTimeRegionRecord SecondaryTimeRegionRecordFactory(
    ITimeRange timeRange,
    ITrackDefinition trackDefinition);
