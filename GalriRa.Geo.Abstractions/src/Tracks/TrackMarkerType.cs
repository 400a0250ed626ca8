/*
 * Obsolete marker kinds replaced by TrackMarkerTypeTag; implicit values run from Sector 0 through
 * StartFinish 3.
 */
namespace GalriRa.Geo.Tracks
{
    [System.Obsolete("Use TrackMarkerTypeTag instead.")]
    public enum TrackMarkerType
    {
        Sector,
        Start,
        Finish,
        StartFinish
    }
}
