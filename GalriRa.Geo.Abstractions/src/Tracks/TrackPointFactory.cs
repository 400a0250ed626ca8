/*
 * Delegate creating a track point from a GPS point, heading, distance and optional satellite
 * count.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrackPoint TrackPointFactory(
        IGpsPoint gpsPoint,
        double heading,
        double distance,
        byte? numberOfSatellites);
}
