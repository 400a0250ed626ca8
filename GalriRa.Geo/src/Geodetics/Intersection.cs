/*
 * An immutable record of one crossing found between two consecutive track points: the two points,
 * the interpolated crossing point, and how far along the segment it lies. The three points are
 * required and throw ArgumentNullException when null. The fraction is stored as given, without a
 * range check.
 */
using System;

namespace GalriRa.Geo.Geodetics
{
    public class Intersection : IIntersection
    {
        #region Constructors

        public Intersection(IGpsPoint previousPoint, IGpsPoint nextPoint, IGpsPoint intersectionPoint, double fractionBetweenPreviousAndNext)
        {
            PreviousPoint = previousPoint ?? throw new ArgumentNullException(nameof(previousPoint));
            NextPoint = nextPoint ?? throw new ArgumentNullException(nameof(nextPoint));
            IntersectionPoint = intersectionPoint ?? throw new ArgumentNullException(nameof(intersectionPoint));
            FractionBetweenPreviousAndNext = fractionBetweenPreviousAndNext;
        }

        #endregion Constructors

        #region Properties

        public IGpsPoint PreviousPoint { get; }

        public IGpsPoint NextPoint { get; }

        public IGpsPoint IntersectionPoint { get; }

        public double FractionBetweenPreviousAndNext { get; }

        #endregion Properties
    }
}
