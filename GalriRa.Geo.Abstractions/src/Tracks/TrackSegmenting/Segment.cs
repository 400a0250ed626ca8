/*
 * Immutable segment boundary holding a start index and its time region type.
 */
using System.Diagnostics.CodeAnalysis;
using Qualefen.TimeRegions;

namespace GalriRa.Geo.Tracks.TrackSegmenting;

[ExcludeFromCodeCoverage]
public readonly record struct Segment(long Start, TimeRegionType Type);
