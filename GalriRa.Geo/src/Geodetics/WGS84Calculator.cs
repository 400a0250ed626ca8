/*
 * Geodetic helpers on the WGS84 ellipsoid, taking latitude and longitude in radians and adding
 * altitude along the ellipsoid normal. CalculateEarthCenteredXYZ gives earth-centred Cartesian
 * coordinates, which OriginPoint and the GPS-to-Cartesian converter project into a local frame.
 * CalculateRelativeXY is a separate flat-earth shortcut that scales angle differences by the radii
 * and ignores altitude. Results are built through the injected factory delegates.
 */
using System;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// https://asl.epfl.ch/fileadmin/data/geomatic2/en/WGS84.pdf
    /// </summary>
    public class WGS84Calculator : IWGS84Calculator
    {
        #region Fields

        /// <summary>
        /// Eccentricity squared and its complement are computed once, when the type is first used,
        /// and shared by all instances.
        /// </summary>
        private static readonly double s_eccentricitySquared = 1.0 - Math.Pow(0.996647189328169, 2);
        private static readonly double s_oneMinusEccentricitySquared = 1.0 - s_eccentricitySquared;
        private const double s_equatorialRadius = 6.378137E+6;
        private const double s_polarRadius = 6.356752314200E+6;
        private readonly Cartesian2DFactory m_cartesian2DFactory;
        private readonly Cartesian3DFactory m_cartesian3DFactory;

        #endregion Fields

        #region Constructors

        public WGS84Calculator(Cartesian2DFactory cartesian2DFactory, Cartesian3DFactory cartesian3DFactory)
        {
            m_cartesian2DFactory = cartesian2DFactory ?? throw new ArgumentNullException(nameof(cartesian2DFactory));
            m_cartesian3DFactory = cartesian3DFactory ?? throw new ArgumentNullException(nameof(cartesian3DFactory));
        }

        #endregion Constructors

        #region Methods

        public ICartesianPoint2D CalculateRelativeXY(IGpsPoint datumPoint, IGpsPoint point)
        {
            if (datumPoint == null)
            {
                throw new ArgumentNullException(nameof(datumPoint));
            }

            if (point == null)
            {
                throw new ArgumentNullException(nameof(point));
            }

            var originLat = datumPoint.Latitude;

            // Differences are datum minus point, so x comes out positive when the point lies west
            // of the datum and y positive when it lies south.
            var latDifference = originLat - point.Latitude;

            var averageLatitude = (datumPoint.Latitude + point.Latitude) / 2;

            var originLong = datumPoint.Longitude;

            var longDifference = originLong - point.Longitude;

            // Wrap the difference into the range minus pi to pi.
            if (longDifference > Math.PI)
            {
                // Example: datum 3.1 and point −3.1 give 6.2, which becomes about −0.0832, the
                // short way across the ±π meridian.
                longDifference -= 2 * Math.PI;
            }
            else if (longDifference < -Math.PI)
            {
                longDifference += 2 * Math.PI;
            }

            // North–south distance uses the polar radius, and east–west distance uses the
            // equatorial radius scaled by the cosine of the mean latitude. Example: a latitude
            // difference of 0.001 rad gives y of about 6356.75 m.
            var y = s_polarRadius * latDifference;

            var x = s_equatorialRadius * Math.Cos(averageLatitude) * longDifference;

            return m_cartesian2DFactory(x,y);
        }

        public ICartesianPoint3D CalculateEarthCenteredXYZ(IGpsPoint point)
        {
            if (point == null)
            {
                throw new ArgumentNullException(nameof(point));
            }

            var sinLat = Math.Sin(point.Latitude);
            var cosLat = Math.Cos(point.Latitude);
            var sinLong = Math.Sin(point.Longitude);
            var cosLong = Math.Cos(point.Longitude);

            // Prime-vertical radius N = a / sqrt(1 − e²·sin²φ), measured along the normal to the
            // polar axis; at latitude 0 it equals the equatorial radius.
            var normalDistanceFromSurface = s_equatorialRadius / Math.Sqrt(1.0 - s_eccentricitySquared * sinLat * sinLat);

            var temp = (normalDistanceFromSurface + point.Altitude) * cosLat;

            var x = temp * cosLong;

            var y = temp * sinLong;

            // z uses N·(1 − e²) instead of N because the ellipsoid is flattened at the poles. At
            // latitude 0, sinφ is 0, so z is 0 whatever the altitude.
            var z = ((normalDistanceFromSurface * s_oneMinusEccentricitySquared) + point.Altitude) * sinLat;

            return m_cartesian3DFactory(x, y, z);
        }

        #endregion Methods
    }
}
