using System;
using System.Collections.Generic;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// Calculator for linear distances.
    /// </summary>
    /// <seealso cref="GalriRa.Geo.Geodetics.IDistanceCalculator" />
    public class DistanceCalculator : IDistanceCalculator
    {
        private readonly IWGS84Calculator m_wgs84Calculator;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DistanceCalculator" /> class.
        /// </summary>
        /// <param name="wgs84Calculator">The WGS84 calculator.</param>
        /// <exception cref="ArgumentNullException">wgs84Calculator</exception>
        public DistanceCalculator(IWGS84Calculator wgs84Calculator)
        {
            m_wgs84Calculator = wgs84Calculator ?? throw new ArgumentNullException(nameof(wgs84Calculator));
        }

        /// <summary>
        /// Determines the distance between two points.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="previousPoint">The previous point.</param>
        /// <returns>The distance between the two points.</returns>
        public double CalculateDistance(IGpsPoint point, IGpsPoint previousPoint)
        {
            if (point == null)
            {
                throw new ArgumentNullException(nameof(point));
            }

            if (previousPoint == null)
            {
                throw new ArgumentNullException(nameof(previousPoint));
            }

            // Distance is the length of the relative X/Y offset, so altitude does not count.
            var relativeXY = m_wgs84Calculator.CalculateRelativeXY(previousPoint, point);
            return Math.Sqrt(relativeXY.X * relativeXY.X + relativeXY.Y * relativeXY.Y);
        }

        /// <summary>
        /// Determines the total distance from a set of points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>The total distance.</returns>
        /// <exception cref="ArgumentNullException">points</exception>
        public double CalculateTotalDistance(IList<IGpsPoint> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // With fewer than two points no pair exists and the total is 0.
            var totalDistance = (double) 0;
            IGpsPoint previousPoint = null;
            foreach (var point in points)
            {
                if (previousPoint != null)
                {
                    // Sums the leg between each pair of consecutive points in list order; a null
                    // element throws ArgumentNullException.
                    totalDistance += CalculateDistance(point, previousPoint);
                }

                previousPoint = point;
            }

            return totalDistance;
        }
    }
}
