/*
 * Converts a geodetic point into coordinates in a local frame around a given origin. The point is
 * first turned into earth-centred XYZ by the WGS84 calculator, then each axis is projected through
 * the origin's GetRelativeX/Y/Z, and the result is built by the injected factory delegate. The
 * calculator is lazy, so it is created on the first conversion rather than at construction.
 * Convert2D keeps only the east and north axes: altitude still shifts them through the
 * earth-centred position, but the up component is dropped.
 */
using System;

namespace GalriRa.Geo.Geodetics
{
    public class GpsToCartesianPointConverter : IGpsToCartesianPointConverter
    {
        #region Fields

        private readonly Lazy<IWGS84Calculator> m_wGS84Calculator;
        private readonly Cartesian2DFactory m_cartesian2DFactory;
        private readonly Cartesian3DFactory m_cartesian3DFactory;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// All three dependencies are required, so a null one throws ArgumentNullException at
        /// construction rather than on first use.
        /// </summary>
        public GpsToCartesianPointConverter(Lazy<IWGS84Calculator> wGS84Calculator, Cartesian2DFactory cartesian2DFactory, Cartesian3DFactory cartesian3DFactory)
        {
            m_wGS84Calculator = wGS84Calculator ?? throw new ArgumentNullException(nameof(wGS84Calculator));
            m_cartesian2DFactory = cartesian2DFactory ?? throw new ArgumentNullException(nameof(cartesian2DFactory));
            m_cartesian3DFactory = cartesian3DFactory ?? throw new ArgumentNullException(nameof(cartesian3DFactory));
        }

        #endregion Constructors

        #region Methods

        public ICartesianPoint2D Convert2D(IGpsPoint gpsPoint, IOriginPoint originPoint)
        {
            if (gpsPoint == null)
            {
                throw new ArgumentNullException(nameof(gpsPoint));
            }

            if (originPoint == null)
            {
                throw new ArgumentNullException(nameof(originPoint));
            }

            // Reading Value creates the calculator on the first call, and later calls reuse the
            // same instance.
            var wgs84 = m_wGS84Calculator.Value;

            var earthCenteredXYZ = wgs84.CalculateEarthCenteredXYZ(gpsPoint);

            // GetRelativeX needs only x and y because the origin's east axis has no z component.
            var relativeX = originPoint.GetRelativeX(earthCenteredXYZ.X, earthCenteredXYZ.Y);
            var relativeY = originPoint.GetRelativeY(earthCenteredXYZ.X, earthCenteredXYZ.Y, earthCenteredXYZ.Z);
            var relativeCartesian = m_cartesian2DFactory(relativeX, relativeY);

            return relativeCartesian;
        }

        public ICartesianPoint3D Convert3D(IGpsPoint gpsPoint, IOriginPoint originPoint)
        {
            if (gpsPoint == null)
            {
                throw new ArgumentNullException(nameof(gpsPoint));
            }

            if (originPoint == null)
            {
                throw new ArgumentNullException(nameof(originPoint));
            }

            var wgs84 = m_wGS84Calculator.Value;

            var earthCenteredXYZ = wgs84.CalculateEarthCenteredXYZ(gpsPoint);

            var relativeX = originPoint.GetRelativeX(earthCenteredXYZ.X, earthCenteredXYZ.Y);
            var relativeY = originPoint.GetRelativeY(earthCenteredXYZ.X, earthCenteredXYZ.Y, earthCenteredXYZ.Z);
            // The third axis points up along the origin's ellipsoid normal, so it carries the
            // height difference from the origin.
            var relativeZ = originPoint.GetRelativeZ(earthCenteredXYZ.X, earthCenteredXYZ.Y, earthCenteredXYZ.Z);
            var relativeCartesian = m_cartesian3DFactory(relativeX, relativeY, relativeZ);

            return relativeCartesian;
        }

        #endregion Methods
    }
}
