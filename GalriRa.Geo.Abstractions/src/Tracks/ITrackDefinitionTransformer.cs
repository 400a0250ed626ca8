/*
 * Derives new definitions from an existing one, either by truncating between a start and a finish
 * segment/point index pair or by rotating at one such pair; replacement markers are optional.
 */
using System.Collections.Generic;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackDefinitionTransformer
{
    ITrackDefinition Truncate(ITrackDefinition trackDefinition, int segmentIndex, int pointIndex, int finishSegmentIndex, int finishPointIndex, IReadOnlyList<ITrackMarker>? newMarkers = default);
    ITrackDefinition Rotate(ITrackDefinition trackDefinition, int segmentIndex, int pointIndex, IReadOnlyList<ITrackMarker>? newMarkers = default);
}
