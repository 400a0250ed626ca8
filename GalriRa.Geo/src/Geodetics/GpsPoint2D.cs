/*
 * An immutable latitude/longitude pair whose stored values the degree properties and the factory
 * treat as radians. Values can be given directly, converted from degrees by CreateFromDegrees, or
 * converted from any unit through the units service. Equality compares exact doubles, and
 * Equals(object) accepts any IGpsPoint2D with matching coordinates.
 */
using System;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Services;

namespace GalriRa.Geo.Geodetics
{
    public readonly struct GpsPoint2D : IGpsPoint2D, IEquatable<GpsPoint2D>
    {
        #region Constructors

        /// <summary>
        /// Stores the values unchanged, with no range check or normalisation.
        /// </summary>
        public GpsPoint2D(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Converts each angle from its own unit tag to radians, so latitude and longitude may
        /// arrive in different units.
        /// </summary>
        public GpsPoint2D(double latitude, UnitTag latitudeUnitTag, double longitude, UnitTag longitudeUnitTag, IUnitsDatabaseService unitsDatabaseService)
        {
            if (unitsDatabaseService == null)
            {
                throw new ArgumentNullException(nameof(unitsDatabaseService));
            }

            Latitude = unitsDatabaseService.Convert(latitude, latitudeUnitTag, UnitTags.Radian);
            Longitude = unitsDatabaseService.Convert(longitude, longitudeUnitTag, UnitTags.Radian);
        }

        #endregion Constructors

        #region Factory methods

        public static GpsPoint2D CreateFromDegrees(double latitude, double longitude)
        {
            return new GpsPoint2D(Qualefen.Data.Math.DegreesToRadians(latitude), Qualefen.Data.Math.DegreesToRadians(longitude));
        }

        #endregion Factory methods

        #region Properties

        public double Latitude { get; }

        public double Longitude { get; }

        public double LatitudeDegrees => Qualefen.Data.Math.RadiansToDegrees(Latitude);

        public double LongitudeDegrees => Qualefen.Data.Math.RadiansToDegrees(Longitude);

        #endregion Properties

        #region Methods

        /// <summary>
        /// This is an exact comparison, so points that differ only by rounding are not equal.
        /// </summary>
        public bool Equals(GpsPoint2D other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public bool Equals(IGpsPoint2D other)
        {
            return other != null && Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj) => Equals(obj as IGpsPoint2D);

        /// <summary>
        /// Because XOR is symmetric, a point and the point with latitude and longitude swapped get
        /// the same hash; this affects only hash spread, not equality.
        /// </summary>
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();

        public static bool operator ==(GpsPoint2D left, GpsPoint2D right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(GpsPoint2D left, GpsPoint2D right)
        {
            return !(left == right);
        }

        #endregion Methods
    }
}
