/*
 * Contract for producing pairs of left and right GPS points that form crossing lines at segment
 * ends, computed from a list of track segments.
 */
using GalriRa.Geo.Geodetics;
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public interface ITrackSegmentIntersectionLinesGenerator
    {
        IReadOnlyList<(IGpsPoint Left, IGpsPoint Right)> GenerateEndIntersections(
            IReadOnlyList<ITrackSegment> segments);
        /// <summary>
        /// The obsolete overload takes a whole definition and maps each line to its segment.
        /// </summary>
        [System.Obsolete("Use GenerateEndIntersections(TrackType, IReadOnlyList<ITrackSegment>) instead.")]
        IReadOnlyDictionary<(IGpsPoint Left, IGpsPoint Right), ITrackSegment> GenerateEndIntersections(ITrackDefinition trackDefinition);
    }
}
