using Qualefen.Data;
using GalriRa.Geo.Geodetics;
using System;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ITimestampedGpsPoint" />
    public class TimestampedGpsPoint : ITimestampedGpsPoint
    {
        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TimestampedGpsPoint"/> class that clones the specified <see cref="IGpsPoint"/> coordinates,
        /// and uses the specified timestamp.
        /// </summary>
        /// <param name="point">The <see cref="IGpsPoint"/> to clone.</param>
        /// <param name="timestamp">The timestamp to use for this instance.</param>
        public TimestampedGpsPoint(IGpsPoint point, TimeSpan timestamp)
        {
            if (point is null)
                throw new ArgumentNullException(nameof(point));

            this.Latitude = point.Latitude;
            this.Longitude = point.Longitude;
            this.Altitude = point.Altitude;
            this.Timestamp = timestamp;
        }

        #endregion Constructors and destructor

        #region Instance properties and fields

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// Latitude and Longitude are held in radians; the Degrees properties convert on each read,
        /// for example π/2 gives 90.
        /// </summary>
        public double LatitudeDegrees => this.Latitude * s_radiansToDegreesFactor;

        public double LongitudeDegrees => this.Longitude * s_radiansToDegreesFactor;

        public double Altitude { get; }

        public TimeSpan Timestamp { get; }

        #endregion Instance properties and fields

        #region IEquatable

        /// <summary>
        /// Equality requires the other point to also carry a timestamp, so a plain IGpsPoint with
        /// the same coordinates compares unequal.
        /// </summary>
        public bool Equals(IGpsPoint2D other)
            => other is ITimestampedGpsPoint timestampedGpsPoint
               && timestampedGpsPoint.Latitude == this.Latitude
               && timestampedGpsPoint.Longitude == this.Longitude
               && timestampedGpsPoint.Altitude == this.Altitude
               && timestampedGpsPoint.Timestamp == this.Timestamp;

        public bool Equals(IGpsPoint other) => Equals((IGpsPoint2D)other);

        #endregion IEquatable

        #region ICloneable

        /// <summary>
        /// This class is immutable; Clone returns itself.
        /// </summary>
        /// <returns>This instance.</returns>
        public IGpsPoint Clone() => this;

        #endregion ICloneable

        #region Static fields

        /// <summary>
        /// 180 / π, roughly 57.2958 degrees per radian.
        /// </summary>
        private const double s_radiansToDegreesFactor = 180 / System.Math.PI;

        #endregion Static fields
    }
}
