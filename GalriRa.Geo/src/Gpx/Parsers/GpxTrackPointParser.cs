/*
 * Reads one GPX track point and appends it to a list, filling in heading and cumulative distance
 * when the file lacks them. Latitude and longitude come from required attributes. Elevation,
 * heading (given in degrees and converted to radians), cumulative distance and satellite count
 * come from child elements. A missing heading is computed from the previous point, and a missing
 * distance by adding the step length to the previous point's distance. The second point's heading
 * back-fills the first point's heading if that was absent.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GalriRa.Geo.Gpx.Parsers
{
    public class GpxTrackPointParser : GpxElementParser, IGpxTrackPointParser
    {
        public GpxTrackPointParser(GpsPointWithUnitsFactory gpsPointFactory, TrackPointFactory trackPointFactory, IDistanceCalculator distanceCalculator,
            IGpsHeadingCalculator gpsHeadingCalculator) : base("trkpt")
        {
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
            m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
            m_gpsHeadingCalculator = gpsHeadingCalculator.ThrowIfNull(nameof(gpsHeadingCalculator));
        }

        /// <summary>
        /// previousTrackPoint may belong to an earlier segment while trackPoints is still empty. In
        /// that case it feeds the distance but not the heading.
        /// </summary>
        public void ReadAndAppendPoint(IXmlReader reader, IList<ITrackPoint> trackPoints, ITrackPoint? previousTrackPoint)
        {
            reader.ThrowIfNull(nameof(reader));
            trackPoints.ThrowIfNull(nameof(trackPoints));

            GpxElementParser.ReadUntilElement("trkpt", reader);

            var latitude = GetAttributeOrThrow("lat", reader);
            var longitude = GetAttributeOrThrow("lon", reader);
            GpxElementParser.ValidateCoordinates(latitude, longitude);

            // Without an ele element the altitude stays 0.
            var altitude = 0.0;
            // Computed variations during later processing might turn it valid.
            var heading = double.NaN;
            var distance = double.NaN;
            byte? numberOfSatellites = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trkpt")
                {
                    break;
                }

                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "ele":
                        altitude = GetElementOrThrow<double>(reader);
                        break;
                    case "heading":
                        heading = Qualefen.Data.Math.DegreesToRadians(GetElementOrThrow<double>(reader));
                        break;
                    case "cumulativeDistance":
                        distance = GetElementOrThrow<double>(reader);
                        break;
                    case "sat":
                        numberOfSatellites = GetElementOrThrow<byte>(reader);
                        break;
                }
            }

            var gpsPoint = m_gpsPointFactory.Invoke(latitude, UnitTags.Degree, longitude, UnitTags.Degree, altitude, UnitTags.Metre);

            // Heading is only computed when the list already holds a point, so the first point of
            // each list keeps NaN unless the file gives one. Here previousTrackPoint must be
            // non-null, or this throws.
            if (double.IsNaN(heading) && trackPoints.Count != 0)
            {
                previousTrackPoint.ThrowIfNull(nameof(previousTrackPoint));
                heading = m_gpsHeadingCalculator.CalculateHeading(previousTrackPoint.GpsPoint, gpsPoint);
            }

            if (double.IsNaN(distance))
            {
                distance = 0.0;

                if (previousTrackPoint is not null)
                {
                    // For example, a previous Distance of 100 and a point 12 away give 112. With
                    // no previous point the distance stays 0.
                    distance = previousTrackPoint.Distance + m_distanceCalculator.CalculateDistance(gpsPoint, previousTrackPoint.GpsPoint);
                }
            }

            // Count is exactly 1 while the second point is being added. The first point is
            // replaced rather than changed in place, keeping its position, distance and
            // satellites, so for points A and B, A receives the A-to-B heading.
            if (trackPoints.Count == 1)
            {
                ITrackPoint firstPoint = trackPoints[0];

                // For lack of better, use the heading of the next segment as the initial one for the very first point.
                if (double.IsNaN(firstPoint.Heading))
                {
                    trackPoints[0] = m_trackPointFactory.Invoke(firstPoint.GpsPoint, heading, firstPoint.Distance, firstPoint.NumberOfSatellites);
                }
            }

            trackPoints.Add(m_trackPointFactory.Invoke(gpsPoint, heading, distance, numberOfSatellites));
        }

        /// <summary>
        /// Uses the list's own last point as the previous one, so nothing continues from an earlier
        /// segment. An empty list gives null and a distance of 0.
        /// </summary>
        public void ReadAndAppendTrackPoint(IXmlReader reader, IList<ITrackPoint> trackPoints)
        {
            ReadAndAppendPoint(reader, trackPoints, trackPoints.LastOrDefault());
        }

        private readonly GpsPointWithUnitsFactory m_gpsPointFactory;
        private readonly TrackPointFactory m_trackPointFactory;
        private readonly IDistanceCalculator m_distanceCalculator;
        private readonly IGpsHeadingCalculator m_gpsHeadingCalculator;
    }
}
