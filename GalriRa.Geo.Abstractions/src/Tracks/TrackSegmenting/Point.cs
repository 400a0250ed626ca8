/*
 * Immutable per-point record holding an index with an optional corner radius and distance.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Geo.Tracks.TrackSegmenting;

[ExcludeFromCodeCoverage]
public readonly record struct Point(long Index, double? CornerRadius, double? Distance);
