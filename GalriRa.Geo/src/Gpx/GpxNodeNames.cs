/*
 * String constants for GPX XML element and attribute names. Standard GPX names such as gpx, trk,
 * trkseg, trkpt, ele, lat and lon sit beside names such as cumulativeDistance, trackSegmentTypeTag
 * and markers that are not in the GPX schema.
 */
namespace GalriRa.Geo.Gpx
{
    public static class GpxNodeNames
    {
        #region Fields

        public const string Gpx = "gpx";
        public const string Creator = "creator";

        public const string Metadata = "metadata";
        public const string Track = "trk";
        public const string Name = "name";
        public const string Time = "time";
        public const string Bounds = "bounds";
        public const string Center = "center";

        /// <summary>
        /// In GPX, ele holds elevation and sat the satellite count, both as child elements of a
        /// track point.
        /// </summary>
        public const string TrackPoint = "trkpt";
        public const string Altitude = "ele";
        public const string Satellites = "sat";
        public const string Heading = "heading";
        public const string CumulativeDistance = "cumulativeDistance";

        public const string TrackSegment = "trkseg";
        public const string TrackSegmentTypeTag = "trackSegmentTypeTag";

        public const string Source = "source";
        public const string Tag = "tag";
        public const string Version = "version";
        public const string Extensions = "extensions";

        public const string Type = "type";
        public const string Length = "length";
        public const string Direction = "direction";

        public const string TrackMarkerTypeTag = "trackMarkerTypeTag";

        public const string TrackMarkers = "markers";
        public const string TrackMarker = "marker";
        public const string Start = "start";
        public const string End = "end";

        /// <summary>
        /// In GPX, lat and lon are attributes on a point rather than child elements, and the
        /// min/max forms are attributes of bounds.
        /// </summary>
        public const string Latitude = "lat";
        public const string Longitude = "lon";
        public const string MinimumLatitude = "minlat";
        public const string MinimumLongitude = "minlon";
        public const string MaximumLatitude = "maxlat";
        public const string MaximumLongitude = "maxlon";
        #endregion Fields
    }
}
