/*
 * Delegate creating a track marker of a tagged type between left and right GPS points.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrackMarker TrackMarkerFactory(TrackMarkerTypeTag typeTag, IGpsPoint left, IGpsPoint right);
}
