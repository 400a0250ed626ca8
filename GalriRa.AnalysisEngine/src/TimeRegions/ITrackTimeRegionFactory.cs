/*
 * Creates track time regions from a start, an end, a type, a segment index and an optional display
 * name. It also creates timestamped GPS points from a point and a time.
 */
using System;
using GalriRa.Geo.Geodetics;

namespace GalriRa.AnalysisEngine.TimeRegions;

public delegate ITrackTimeRegion TrackTimeRegionFactory(
    TimeSpan start,
    TimeSpan end,
    Qualefen.TimeRegions.TimeRegionType type,
    int trackSegmentIndex,
    string displayName = null);

public delegate ITimestampedGpsPoint TimestampedGpsPointFactory(IGpsPoint point, TimeSpan timestamp);
