/*
 * Immutable value for one segment comparison: the time delta, the lap's and the reference lap's
 * segment regions, the enclosing lap, and the segment with its index.
 */
#region Usings
using GalriRa.Geo.Tracks;
using Qualefen.TimeRegions;
using System;
using System.Diagnostics.CodeAnalysis;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.TimeRegions;

[ExcludeFromCodeCoverage]
public readonly record struct TrackSegmentConsistencyResult(TimeSpan Delta, ITimeRegion OutingSecondaryTimeRegion, ITimeRegion BestLapOutingSecondaryTimeRegion, ITimeRegion OutingPrimaryTimeRegion, ITrackSegment TrackSegment, int TrackSegmentIndex);
