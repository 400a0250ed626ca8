using System;
using Qualefen.Extensions;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// Calculator for heading between GPS coordinates.
    /// </summary>
    /// <seealso cref="IGpsHeadingCalculator" />
    public class GpsHeadingCalculator : IGpsHeadingCalculator
    {
        /// <summary>
        /// Calculates the heading from one GPS coordinate to another GPS coordinate.
        /// </summary>
        /// <param name="fromPoint">From point.</param>
        /// <param name="toPoint">To point.</param>
        /// <returns>A heading in radians.</returns>
        /// <exception cref="ArgumentNullException">
        /// fromPoint
        /// or
        /// toPoint
        /// </exception>
        public double CalculateHeading(IGpsPoint fromPoint, IGpsPoint toPoint)
        {
            fromPoint.ThrowIfNull(nameof(fromPoint));
            toPoint.ThrowIfNull(nameof(toPoint));

            // Latitude and Longitude are read in radians here; this is the initial bearing on a
            // sphere.
            var longDiff = toPoint.Longitude - fromPoint.Longitude;
            var y = Math.Sin(longDiff) * Math.Cos(toPoint.Latitude);
            var x = Math.Cos(fromPoint.Latitude) * Math.Sin(toPoint.Latitude) - Math.Sin(fromPoint.Latitude) * Math.Cos(toPoint.Latitude) * Math.Cos(longDiff);
            // Atan2 gives a heading clockwise from north in the range -π to π.
            var heading = Math.Atan2(y, x);

            // Negative headings are shifted into [0, 2π); for example -π/2 becomes 3π/2, which is
            // west.
            if (heading < 0)
            {
                heading += 2 * Math.PI;
            }

            return heading;
        }
    }
}
