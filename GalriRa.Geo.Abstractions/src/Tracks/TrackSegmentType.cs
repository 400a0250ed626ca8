/*
 * Obsolete segment kinds replaced by TrackSegmentTypeTag; implicit values are Straight 0,
 * CornerLeft 1, CornerRight 2.
 */
using System;

namespace GalriRa.Geo.Tracks
{
    [Obsolete("Use TrackSegmentTypeTag instead.")]
    public enum TrackSegmentType
    {
        Straight,
        CornerLeft,
        CornerRight
    }
}
