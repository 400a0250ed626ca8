using System;
using System.Numerics;
using GalriRa.Geo.Geodetics;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched
{
    /// <summary>
    /// The <see cref="GpsDistanceComponentCalculator"/> calculates how far a particular GPS point is in the X and Y
    /// axes based on its distance from an origin point and the forward heading of the object.
    /// </summary>
    public class GpsDistanceComponentCalculator : IGpsDistanceComponentCalculator
    {
        private readonly OriginPointFactory m_originPointFactory;
        private readonly IGpsToCartesianPointConverter m_gpsToCartesianPointConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsDistanceComponentCalculator"/> class.
        /// </summary>
        /// <param name="originPointFactory">A factory which creates and returns <see cref="IOriginPoint"/>
        /// based on a supplied <see cref="IGpsPoint"/>.</param>
        /// <param name="gpsToCartesianPointConverter">The <see cref="IGpsToCartesianPointConverter"/> used
        /// to convert GPS points to cartesian ones.</param>
        public GpsDistanceComponentCalculator(
            OriginPointFactory originPointFactory,
            IGpsToCartesianPointConverter gpsToCartesianPointConverter)
        {
            m_originPointFactory = originPointFactory ?? throw new ArgumentNullException(nameof(originPointFactory));
            m_gpsToCartesianPointConverter = gpsToCartesianPointConverter ??
                                             throw new ArgumentNullException(nameof(gpsToCartesianPointConverter));
        }

        /// <summary>
        /// Gets the components of the distance between an specified
        /// <paramref name="originGpsPoint"/> and <paramref name="gpsPoint"/>.
        /// </summary>
        /// <param name="originGpsPoint">The origin <see cref="IGpsPoint"/>.</param>
        /// <param name="originHeading">The forward heading of the object at the origin point, in radians.</param>
        /// <param name="gpsPoint">The comparison <see cref="IGpsPoint"/>.</param>
        /// <returns>The distance components.</returns>
        public (double longitudinalDistanceComponent, double lateralDistanceComponent) GetComponentsOfDistanceBetween(
            IGpsPoint originGpsPoint,
            double originHeading,
            IGpsPoint gpsPoint)
        {
            if (originGpsPoint is null)
            {
                throw new ArgumentNullException(nameof(originGpsPoint));
            }

            if (gpsPoint is null)
            {
                throw new ArgumentNullException(nameof(gpsPoint));
            }

            // Convert the nearest point to an X, Y cartesian point and then to a vector for sake of angle
            // calculation.
            IOriginPoint originPoint = m_originPointFactory(originGpsPoint);
            ICartesianPoint3D nearestCartesianPoint = m_gpsToCartesianPointConverter.Convert3D(gpsPoint, originPoint);
            // X and Y are offsets from the origin in its local cartesian frame. Z is ignored, so
            // height differences don't add to the distance.
            double offsetX = nearestCartesianPoint.X;
            double offsetY = nearestCartesianPoint.Y;
            double xSquared = offsetX * offsetX;
            double ySquared = offsetY * offsetY;
            double cartesianDistance = System.Math.Sqrt(xSquared + ySquared);

            double distance = 0;
            double offset = 0;

            // No need to calculate if we're on the exact same point
            if (cartesianDistance != 0)
            {
                // Project the distance onto the heading to find how far along it the point lies.
                var nearestVector = new Vector2((float)offsetX, (float)offsetY);
                // Heading is in radians measured from +Y towards +X, so 0 points along +Y and π/2
                // along +X.
                var headingVector = new Vector2((float)System.Math.Sin(originHeading), (float)System.Math.Cos(originHeading));
                double distanceToOrigin = AngleBetween(nearestVector, headingVector);
                // Projects onto the heading, for example 10 m at 60° off heading gives 10 × cos
                // 60° = 5 m along track. Points behind give a negative value.
                distance = cartesianDistance * System.Math.Cos(distanceToOrigin);

                // Calculate the offset from the angle between the nearest point vector and a vector perpendicular
                // to the heading.
                var reverseHeadingVector = new Vector2((float)-System.Math.Cos(originHeading), (float)System.Math.Sin(originHeading));
                double offsetDistance = AngleBetween(reverseHeadingVector, nearestVector);
                offset = cartesianDistance * System.Math.Cos(offsetDistance);
            }

            return (distance, offset);
        }

        /// <summary>
        /// Gets the angle, in radians, between the first and second vectors.
        /// </summary>
        /// <param name="firstVector">The first <see cref="Vector2"/>.</param>
        /// <param name="secondVector">The second <see cref="Vector2"/>.</param>
        /// <returns>The angle, in radians.</returns>
        private static double AngleBetween(Vector2 firstVector, Vector2 secondVector)
        {
            Vector2 normalizedFirstVector = Vector2.Normalize(firstVector);
            Vector2 normalizedSecondVector = Vector2.Normalize(secondVector);
            var dot = Vector2.Dot(normalizedFirstVector, normalizedSecondVector);
            // The dot product is a float and can fall slightly outside [-1, 1] through rounding,
            // so it is clamped to that range before Acos.
            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, dot)));
        }
    }
}
