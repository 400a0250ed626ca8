/*
 * Fixes a reference point on the ellipsoid and re-expresses earth-centred XYZ coordinates in a
 * local frame tangent at that point. The constructor precomputes the sines, cosines and their
 * products for the origin's latitude and longitude, plus the origin's own earth-centred position
 * from the WGS84 calculator. Each GetRelative method then subtracts that position and takes a dot
 * product with one local axis: east for X, north for Y and up for Z.
 */
using System;

namespace GalriRa.Geo.Geodetics
{
    public class OriginPoint : IOriginPoint
    {
        #region Fields

        private readonly double m_sinLong;
        private readonly double m_cosLong;
        private readonly double m_negativeSinLatCosLong;
        private readonly double m_negativeSinLatSinLong;
        private readonly double m_sinLat;
        private readonly double m_cosLat;
        private readonly double m_cosLatCosLong;
        private readonly double m_cosLatSinLong;
        private readonly ICartesianPoint3D m_originEarthCenteredCoordinates;
        private readonly IWGS84Calculator m_wGS84Calculator;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Latitude and longitude are read as radians, since they go straight into Math.Sin and
        /// Math.Cos.
        /// </summary>
        public OriginPoint(IGpsPoint originGPSPoint, IWGS84Calculator wGS84Calculator)
        {
            if (originGPSPoint == null)
            {
                throw new ArgumentNullException(nameof(originGPSPoint));
            }

            m_wGS84Calculator = wGS84Calculator ?? throw new ArgumentNullException(nameof(wGS84Calculator));

            m_sinLong = Math.Sin(originGPSPoint.Longitude);
            m_cosLong = Math.Cos(originGPSPoint.Longitude);

            m_sinLat = Math.Sin(originGPSPoint.Latitude);
            m_cosLat = Math.Cos(originGPSPoint.Latitude);

            m_negativeSinLatCosLong = -m_sinLat * m_cosLong;
            m_negativeSinLatSinLong = -m_sinLat * m_sinLong;

            m_cosLatCosLong = m_cosLat * m_cosLong;
            m_cosLatSinLong = m_cosLat * m_sinLong;

            m_originEarthCenteredCoordinates = m_wGS84Calculator.CalculateEarthCenteredXYZ(originGPSPoint);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// (x0 − x)·sin + (y − y0)·cos equals the dot product with the east axis. Example at
        /// latitude 0, longitude 0: sin is 0 and cos is 1, so the result is just y − y0.
        /// </summary>
        public double GetRelativeX(double x, double y)
        {
            return ((m_originEarthCenteredCoordinates.X - x) * m_sinLong) +
                            ((y - m_originEarthCenteredCoordinates.Y) * m_cosLong);
        }

        /// <summary>
        /// The north axis tilts with latitude; at latitude 0, longitude 0 this reduces to z − z0.
        /// </summary>
        public double GetRelativeY(double x, double y, double z)
        {
            return ((x - m_originEarthCenteredCoordinates.X) * m_negativeSinLatCosLong) +
                ((y - m_originEarthCenteredCoordinates.Y) * m_negativeSinLatSinLong) +
                ((z - m_originEarthCenteredCoordinates.Z) * m_cosLat);
        }

        /// <summary>
        /// At latitude 0, longitude 0 this reduces to x − x0, the distance along the outward normal
        /// through the origin.
        /// </summary>
        public double GetRelativeZ(double x, double y, double z)
        {
            return ((x - m_originEarthCenteredCoordinates.X) * m_cosLatCosLong) +
                ((y - m_originEarthCenteredCoordinates.Y) * m_cosLatSinLong) +
                ((z - m_originEarthCenteredCoordinates.Z) * m_sinLat);
        }

        #endregion Methods
    }
}
