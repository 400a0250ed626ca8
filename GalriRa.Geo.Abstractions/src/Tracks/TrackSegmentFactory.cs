/*
 * Delegate creating a named, type-tagged track segment from a list of track points.
 */
using GalriRa.Tags.Schema;
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrackSegment TrackSegmentFactory(
        string name,
        TrackSegmentTypeTag typeTag,
        IReadOnlyList<ITrackPoint> points);
}
