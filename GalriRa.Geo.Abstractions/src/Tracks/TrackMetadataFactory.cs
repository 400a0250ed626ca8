/*
 * Delegate that builds track metadata from a name, a creation time, and minimum, maximum and
 * center points given as latitude and longitude tuples.
 */
using GalriRa.Geo.Geodetics;
using System;

namespace GalriRa.Geo.Tracks
{
    public delegate ITrackMetadata TrackMetadataFactory(
        string name,
        DateTimeOffset creationTime,
        (double latitude, double longitude) minimumPoint,
        (double latitude, double longitude) maximumPoint,
        (double latitude, double longitude) centerPoint);
}
