/*
 * An immutable geodetic point that pairs a latitude/longitude value, held in a GpsPoint2D, with an
 * altitude. The unit-aware constructors convert through the units service: angles go to radians
 * inside GpsPoint2D and altitude goes to metres here. The plain constructors store the numbers as
 * given. Equality compares exact double values, and Equals(object) goes through the IGpsPoint
 * overload, so any IGpsPoint with the same three values counts as equal.
 */
using System;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Services;

namespace GalriRa.Geo.Geodetics
{
    public readonly struct GpsPoint : IGpsPoint, IEquatable<GpsPoint>
    {
        #region Fields

        private readonly double m_altitude;
        private readonly GpsPoint2D m_gpsPoint2D;

        #endregion Fields

        #region Constructors

        public GpsPoint(double latitude, double longitude, double altitude = 0.0)
        {
            m_gpsPoint2D = new GpsPoint2D(latitude, longitude);
            m_altitude = altitude;
        }

        /// <summary>
        /// Delegates to the two-dimensional unit constructor first, so a null units service throws
        /// ArgumentNullException there before the altitude conversion is reached. The altitude that
        /// constructor left at 0.0 is then replaced by the value converted to metres.
        /// </summary>
        public GpsPoint(double latitude, UnitTag latitudeUnitTag, double longitude, UnitTag longitudeUnitTag, double altitude, UnitTag altitudeUnitTag, IUnitsDatabaseService unitsDatabaseService)
            : this(latitude, latitudeUnitTag, longitude, longitudeUnitTag, unitsDatabaseService)
        {
            m_altitude = unitsDatabaseService.Convert(altitude, altitudeUnitTag, UnitTags.Metre);
        }

        /// <summary>
        /// Altitude is fixed at 0.0, and the null check for the service is done by the GpsPoint2D
        /// constructor.
        /// </summary>
        public GpsPoint(double latitude, UnitTag latitudeUnitTag, double longitude, UnitTag longitudeUnitTag, [ValidatedNotNull] IUnitsDatabaseService unitsDatabaseService)
        {
            m_gpsPoint2D = new GpsPoint2D(latitude, latitudeUnitTag, longitude, longitudeUnitTag, unitsDatabaseService);
            m_altitude = 0.0;
        }

        /// <summary>
        /// A call with exactly two doubles binds here rather than to the three-parameter
        /// constructor, because C# prefers the overload that needs no default argument. The values
        /// are taken unchanged.
        /// </summary>
        [Obsolete("Use GpsPoint(double, double, double) instead.")]
        public GpsPoint(double latitudeInRadians, double longitudeInRadians)
            : this(latitudeInRadians, longitudeInRadians, 0.0)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Latitude and Longitude are whatever the 2D point holds, and the Degrees variants assume
        /// that value is in radians.
        /// </summary>
        public double Latitude => m_gpsPoint2D.Latitude;

        public double Longitude => m_gpsPoint2D.Longitude;

        public double LatitudeDegrees => m_gpsPoint2D.LatitudeDegrees;

        public double LongitudeDegrees => m_gpsPoint2D.LongitudeDegrees;

        public double Altitude => m_altitude;

        #endregion Properties

        #region Methods

        public bool Equals(GpsPoint other)
        {
            return m_gpsPoint2D == other.m_gpsPoint2D && Altitude == other.Altitude;
        }

        public bool Equals(IGpsPoint other)
        {
            return other != null && Latitude == other.Latitude && Longitude == other.Longitude && Altitude == other.Altitude;
        }

        public bool Equals(IGpsPoint2D other)
        {
            return other != null && Latitude == other.Latitude && Longitude == other.Longitude;
        }

        /// <summary>
        /// A GpsPoint passed as object is boxed and implements IGpsPoint, so it reaches the
        /// interface overload; objects that are not IGpsPoint give false.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as IGpsPoint);

        /// <summary>
        /// Combines the 2D hash with the altitude hash by XOR, matching Equals(GpsPoint), which
        /// compares the same two parts.
        /// </summary>
        public override int GetHashCode() => m_gpsPoint2D.GetHashCode() ^ Altitude.GetHashCode();

        public static bool operator ==(GpsPoint left, GpsPoint right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(GpsPoint left, GpsPoint right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Returning the struct as an interface boxes a copy, and because every field is readonly
        /// no separate copy step is needed.
        /// </summary>
        public IGpsPoint Clone()
        {
            return this;
        }

        #endregion Methods
    }
}
