/*
 * Delegate that builds a track definition from a type tag, a direction, a length, minimum and
 * maximum bounding points, a center point, markers and segments.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrackDefinition TrackDefinitionFactory(
        TrackTypeTag trackTypeTag,
        TrackDirection trackDirection,
        double length,
        IGpsPoint minimumPoint,
        IGpsPoint maximumPoint,
        IGpsPoint centerPoint,
        IReadOnlyList<ITrackMarker> markers,
        IReadOnlyList<ITrackSegment> segments);
}
