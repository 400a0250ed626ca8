/*
 * Computes a point a given fraction of the way between two geodetic points given in radians.
 * Latitude is interpolated linearly. Longitude goes through a wrap-aware helper that treats the
 * range −π to π as a circle and takes the shorter way round, so a path crossing the ±π meridian
 * does not sweep the long way across the globe. The result is built by the injected radians
 * factory.
 */
using System;

namespace GalriRa.Geo.Geodetics.Interpolation
{
    public class GpsPointInterpolator : IGpsPointInterpolator
    {
        #region Fields

        private readonly GpsPointRadiansFactory m_gpsPointRadiansFactory;
        private const double s_minLongitudeInRadians = -Math.PI;
        private const double s_maxLongitudeInRadians = Math.PI;

        #endregion Fields

        #region Constructors

        public GpsPointInterpolator(GpsPointRadiansFactory gpsPointRadiansFactory)
        {
            m_gpsPointRadiansFactory = gpsPointRadiansFactory ?? throw new ArgumentNullException(nameof(gpsPointRadiansFactory));
        }

        #endregion Constructors

        #region Methods

        public IGpsPoint Interpolate(IGpsPoint previousPoint, IGpsPoint nextPoint, double fraction)
        {
            if (previousPoint == null)
            {
                throw new ArgumentNullException(nameof(previousPoint));
            }

            if (nextPoint == null)
            {
                throw new ArgumentNullException(nameof(nextPoint));
            }

            // The fraction is not clamped: 0 gives the previous latitude, 1 gives the next, and
            // values outside 0..1 extrapolate.
            var latitude = previousPoint.Latitude + (fraction * (nextPoint.Latitude - previousPoint.Latitude));
            var longitude = Interpolate(previousPoint.Longitude, nextPoint.Longitude, fraction, s_minLongitudeInRadians, s_maxLongitudeInRadians);

            var interpolatedPoint = m_gpsPointRadiansFactory(latitude, longitude);

            return interpolatedPoint;
        }

        /// <summary>
        /// Interpolates on a circle over [minimum, maximum). When the two values are more than half
        /// the range apart, one of them is shifted by a full modulus so the straight interpolation
        /// runs across the seam, and the result is wrapped back afterwards.
        /// </summary>
        private static double Interpolate(double previousValue, double nextValue, double fraction, double minimum, double maximum)
        {
            var modulus = maximum - minimum;

            previousValue = ((previousValue - minimum) % modulus) + minimum;
            nextValue = ((nextValue - minimum) % modulus) + minimum;

            var halfModulus = modulus / 2.0;

            var interpolatedValue = default(double);

            // Example with the ±π range (modulus about 6.2832): previous 3.0 and next −3.0 are 6.0
            // apart, more than half, so next becomes 3.2832. Fraction 0.25 then gives 3.0708,
            // which the final wrap leaves unchanged.
            if (Math.Abs(previousValue - nextValue) > halfModulus)
            {
                if (previousValue > nextValue)
                {
                    interpolatedValue = previousValue + (fraction * ((nextValue + modulus) - previousValue));
                }
                else
                {
                    // Mirror case: previous −3.0 becomes 3.2832, fraction 0.25 gives 3.2124, and
                    // the final wrap turns that into about −3.0708.
                    interpolatedValue = (previousValue + modulus) + (fraction * (nextValue - (previousValue + modulus)));
                }
            }
            else
            {
                interpolatedValue = previousValue + (fraction * (nextValue - previousValue));
            }

            // Brings a result that passed the maximum back into range; a result exactly at the
            // maximum maps to the minimum.
            interpolatedValue = ((interpolatedValue - minimum) % modulus) + minimum;

            return interpolatedValue;
        }

        #endregion Methods
    }
}
