/*
 * Reports whether a track type tag is autocross or rally, the two point-to-point track types; any
 * other tag gives false.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Extensions
{
    public static class TrackTypeTagExtensions
    {
        public static bool IsPointToPointTrack(this TrackTypeTag trackTypeTag)
        {
            return trackTypeTag == TrackTypeTags.Autocross || trackTypeTag == TrackTypeTags.Rally;
        }
    }
}
