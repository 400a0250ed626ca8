using System;
using Qualefen.Extensions;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// Calculator for intersection lines based on GPS points and headings.
    /// </summary>
    /// <seealso cref="IGpsIntersectionLineCalculator" />
    public class GpsIntersectionLineCalculator : IGpsIntersectionLineCalculator
    {
        /// <summary>
        /// The GPS point factory.
        /// </summary>
        private readonly GpsPointRadiansFactory m_gpsPointFactory;

        /// <summary>
        /// The half-angle sin of the line length.
        /// </summary>
        private readonly double m_defaultSinOfHalfLineAngle;

        /// <summary>
        /// The half-angle cos of the line length.
        /// </summary>
        private readonly double m_defaultCosOfHalfLineAngle;

        /// <summary>
        /// The default length of the intersection line.
        /// </summary>
        private const double s_defaultIntersectionLineLengthInMetres = 40;

        /// <summary>
        /// The earth radius in metres.
        /// </summary>
        private const double s_earthRadius = 6371e3;

        /// <summary>
        /// Pi divided by two.
        /// </summary>
        private const double s_halfPi = Math.PI / 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsIntersectionLineCalculator" /> class.
        /// </summary>
        /// <param name="gpsPointFactory">The GPS point factory.</param>
        public GpsIntersectionLineCalculator(GpsPointRadiansFactory gpsPointFactory)
        {
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));

            // The default line's trigonometry is worked out once here so each default call skips
            // the sin and cos.
            CalculateHalfAngle(s_defaultIntersectionLineLengthInMetres, out m_defaultSinOfHalfLineAngle, out m_defaultCosOfHalfLineAngle);
        }

        /// <summary>
        /// Calculates an intersection line for a GPS coordinate and heading.
        /// </summary>
        /// <param name="gpsPoint">The GPS point.</param>
        /// <param name="heading">The heading.</param>
        /// <returns>
        /// The intersection line.
        /// </returns>
        public (IGpsPoint Left, IGpsPoint Right) CalculateIntersectionLine(IGpsPoint gpsPoint, double heading)
        {
            gpsPoint.ThrowIfNull(nameof(gpsPoint));

            return CalculateIntersectionLineWithHalfAngle(gpsPoint, heading, m_defaultSinOfHalfLineAngle, m_defaultCosOfHalfLineAngle);
        }

        /// <summary>
        /// Calculates an intersection line for a GPS coordinate and heading with a specified length in meters.
        /// </summary>
        /// <param name="gpsPoint">The GPS point.</param>
        /// <param name="heading">The heading.</param>
        /// <param name="length">The length.</param>
        /// <returns>
        /// The intersection line.
        /// </returns>
        public (IGpsPoint Left, IGpsPoint Right) CalculateIntersectionLineWithLength(IGpsPoint gpsPoint, double heading, double length)
        {
            gpsPoint.ThrowIfNull(nameof(gpsPoint));

            // These initial values are overwritten by the out parameters.
            double sinOfHalfLineAngle = 0;
            double cosOfHalfLineAngle = 0;
            CalculateHalfAngle(length, out sinOfHalfLineAngle, out cosOfHalfLineAngle);
            return CalculateIntersectionLineWithHalfAngle(gpsPoint, heading, sinOfHalfLineAngle, cosOfHalfLineAngle);
        }

        /// <summary>
        /// Calculates an intersection line for a GPS coordinate and heading using pre-calculated half-angle sine and cosine values.
        /// </summary>
        /// <param name="gpsPoint">The GPS point.</param>
        /// <param name="heading">The heading.</param>
        /// <param name="sinOfHalfLineAngle">The half-angle sin of the line length.</param>
        /// <param name="cosOfHalfLineAngle">The half-angle cos of the line length.</param>
        /// <returns>
        /// The intersection line.
        /// </returns>
        private (IGpsPoint Left, IGpsPoint Right) CalculateIntersectionLineWithHalfAngle(IGpsPoint gpsPoint, double heading, double sinOfHalfLineAngle, double cosOfHalfLineAngle)
        {
            var latRad = gpsPoint.Latitude;
            var lonRad = gpsPoint.Longitude;
            var sinLatRad = Math.Sin(latRad);
            var cosLatRad = Math.Cos(latRad);
            var halfAngleOffset = sinLatRad * cosOfHalfLineAngle;
            var halfAngleOffsetCos = cosLatRad * sinOfHalfLineAngle;
            // The line runs across the heading, so the two ends are along heading ± π/2.
            var headingPlusHalfPi = heading + s_halfPi;
            var headingMinusHalfPi = heading - s_halfPi;
            // The destination point on a sphere at angular distance d and bearing θ: asin(sin
            // φ·cos d + cos φ·sin d·cos θ).
            var leftLatRad = Math.Asin(halfAngleOffset + halfAngleOffsetCos * Math.Cos(headingMinusHalfPi));
            // Longitudes are not wrapped, so near ±180 degrees the result may fall outside that
            // range.
            var leftLonRad = lonRad + Math.Atan2(Math.Sin(headingMinusHalfPi) * halfAngleOffsetCos, cosOfHalfLineAngle - sinLatRad * Math.Sin(leftLatRad));
            var rightLatRad = Math.Asin(halfAngleOffset + halfAngleOffsetCos * Math.Cos(headingPlusHalfPi));
            var rightLonRad = lonRad + Math.Atan2(Math.Sin(headingPlusHalfPi) * halfAngleOffsetCos, cosOfHalfLineAngle - sinLatRad * Math.Sin(rightLatRad));
            // Left is the end at heading - π/2, which is to the left of travel for a clockwise
            // heading.
            var leftPoint = m_gpsPointFactory(leftLatRad, leftLonRad);
            var rightPoint = m_gpsPointFactory(rightLatRad, rightLonRad);
            return (leftPoint, rightPoint);
        }

        /// <summary>
        /// Calculates the half-angle sine and cosine.
        /// </summary>
        /// <param name="lineLengthInMeters">The line length in meters.</param>
        /// <param name="sinOfHalfLineAngle">The half-angle sin of the line length.</param>
        /// <param name="cosOfHalfLineAngle">The half-angle cos of the line length.</param>
        private static void CalculateHalfAngle(double lineLengthInMeters, out double sinOfHalfLineAngle, out double cosOfHalfLineAngle)
        {
            // Half the length goes each side of the point, so the ends are length apart; 40 metres
            // puts each end 20 metres out.
            var halfLengthInMeters = lineLengthInMeters / 2;
            // The arc length divided by the earth radius gives the angle at the earth's centre in
            // radians.
            var halfLengthInRadians = halfLengthInMeters / s_earthRadius;
            sinOfHalfLineAngle = Math.Sin(halfLengthInRadians);
            cosOfHalfLineAngle = Math.Cos(halfLengthInRadians);
        }
    }
}
