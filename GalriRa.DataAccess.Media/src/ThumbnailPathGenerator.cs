/*
 * Projects GPS points to flat coordinates around the centre of a latitude/longitude box, then
 * scales and shifts them into a thumbnail's drawable area using one scale for both axes. The first
 * overload unpacks two corner points into the second, which does all the work. It finds the box
 * centre, converts each point relative to that origin while tracking the flat extents, picks the
 * smaller axis scale, centres the other axis and remaps every point. The output has one canvas
 * point per input point, in the same order.
 */
using System;
using System.Collections.Generic;

using GalriRa.Geo.Geodetics;
using GalriRa.Drawing;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    public class ThumbnailPathGenerator : IThumbnailPathGenerator
    {
        #region Constants

        private const float s_innerTrackWidth = 4;

        private const float s_outerTrackWidth = 12;

        private const float s_beaconMarkerRadius = 8;

        /// <summary>
        /// The margin is 1 + the larger track width + the marker radius: 1 + 12 + 8 = 21, using the
        /// same widths as the drawer.
        /// </summary>
        private const float s_imageMargin = 1 + (s_innerTrackWidth > s_outerTrackWidth ? s_innerTrackWidth : s_outerTrackWidth) + s_beaconMarkerRadius;

        #endregion // Constants

        #region Fields

        private readonly GpsPointRadiansFactory m_gpsPointFactory;

        private readonly OriginPointFactory m_originPointFactory;

        private readonly IGpsToCartesianPointConverter m_gpsToCartesianPointConverter;

        private readonly (float minX, float minY, float maxX, float maxY) m_canvasBounds;

        #endregion // Fields

        #region Constructors

        public ThumbnailPathGenerator(
            GpsPointRadiansFactory gpsPointFactory,
            OriginPointFactory originPointFactory,
            IGpsToCartesianPointConverter gpsToCartesianPointConverter,
            int thumbnailWidth = 256,
            int thumbnailHeight = 256)
        {
            m_gpsPointFactory = gpsPointFactory ?? throw new ArgumentNullException(nameof(gpsPointFactory));
            m_originPointFactory = originPointFactory ?? throw new ArgumentNullException(nameof(originPointFactory));
            m_gpsToCartesianPointConverter = gpsToCartesianPointConverter ?? throw new ArgumentNullException(nameof(gpsToCartesianPointConverter));

            // For 256x256 the drawable area spans 21..235 on both axes. Sizes are not checked;
            // below 42 pixels the span goes negative and is later clamped to float.Epsilon.
            m_canvasBounds = (
                minX: s_imageMargin, minY: s_imageMargin,
                maxX: thumbnailWidth - s_imageMargin, maxY: thumbnailHeight - s_imageMargin);
        }

        #endregion // Constructors

        #region IThumbnailPathGenerator Implementation

        /// <inheritdoc/>
        public IReadOnlyList<CartesianPoint> CreatePath(IReadOnlyList<IGpsPoint> mapPoints, IGpsPoint minPoint, IGpsPoint maxPoint)
        {
            if (minPoint is null)
                throw new ArgumentNullException(nameof(minPoint));

            if (maxPoint is null)
                throw new ArgumentNullException(nameof(maxPoint));

            // minPoint supplies both lower limits and maxPoint both upper limits; mapPoints is
            // null-checked by the overload called here.
            return CreatePath(
                mapPoints,
                minLat: minPoint.Latitude,
                maxLat: maxPoint.Latitude,
                minLon: minPoint.Longitude,
                maxLon: maxPoint.Longitude);
        }

        /// <inheritdoc/>
        public IReadOnlyList<CartesianPoint> CreatePath(IReadOnlyList<IGpsPoint> mapPoints, double minLat, double maxLat, double minLon, double maxLon)
        {
            if (mapPoints is null)
                throw new ArgumentNullException(nameof(mapPoints));

            if (minLat > maxLat)
                throw new ArgumentOutOfRangeException(nameof(minLat), "Must be at most maxLat");

            if (minLon > maxLon)
                throw new ArgumentOutOfRangeException(nameof(minLon), "Must be at most maxLon");

            // The box only fixes the projection origin; the scaling below uses the extents of the
            // converted points instead.
            var midLat = (minLat + maxLat) * 0.5;
            var midLon = (minLon + maxLon) * 0.5;
            var midLocationGpsPoint = m_gpsPointFactory(midLat, midLon);
            var originPoint = m_originPointFactory(midLocationGpsPoint);
            var cartesianRawCoords = new List<ICartesianPoint2D>(mapPoints.Count);
            // Starts inverted so the first point sets all four extents. With no points they stay
            // inverted, the widths overflow and clamp to double.Epsilon, and an empty array is
            // returned.
            var bounds = (double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);
            foreach (var thisPoint in mapPoints)
            {
                var thisCartesianCoord = m_gpsToCartesianPointConverter.Convert2D(thisPoint, originPoint);
                cartesianRawCoords.Add(thisCartesianCoord);
                bounds.Item1 = Math.Min(bounds.Item1, thisCartesianCoord.X);
                bounds.Item2 = Math.Min(bounds.Item2, thisCartesianCoord.Y);
                bounds.Item3 = Math.Max(bounds.Item3, thisCartesianCoord.X);
                bounds.Item4 = Math.Max(bounds.Item4, thisCartesianCoord.Y);
            }
            var worldBounds = bounds;
            // Clamping avoids a zero divisor. A single point, or identical points, give infinite
            // scales on both axes, which selects the centring branch.
            var worldWidth = Math.Max(worldBounds.Item3 - worldBounds.Item1, double.Epsilon);
            var worldHeight = Math.Max(worldBounds.Item4 - worldBounds.Item2, double.Epsilon);
            float canvasWidth = Math.Max(m_canvasBounds.maxX - m_canvasBounds.minX, float.Epsilon);
            float canvasHeight = Math.Max(m_canvasBounds.maxY - m_canvasBounds.minY, float.Epsilon);
            var scaleX = canvasWidth / worldWidth;
            var scaleY = canvasHeight / worldHeight;
            var scale = default(double);
            var xOffset = default(float);
            var yOffset = default(float);
            if (double.IsInfinity(scaleX) && double.IsInfinity(scaleY))
            {
                // Example on 256x256: scale 0 and offsets of 107 place every point at (128,128).
                scale = 0;
                xOffset = canvasWidth * 0.5f;
                yOffset = canvasHeight * 0.5f;
            }
            else if (scaleX <= scaleY)
            {
                // The smaller scale keeps the aspect ratio. A 1000 by 500 world on a 214 canvas
                // gives scaleX 0.214 and scaleY 0.428, so scale is 0.214 and yOffset is (214 -
                // 107) / 2 = 53.5. A flat horizontal line has an infinite scaleY, lands here, and
                // is centred vertically.
                scale = scaleX;
                xOffset = 0;
                yOffset = (float)((canvasHeight - worldHeight * scale) * 0.5);
            }
            else
            {
                scale = scaleY;
                yOffset = 0;
                xOffset = (float)((canvasWidth - worldWidth * scale) * 0.5);
            }
            var xBase = m_canvasBounds.minX + xOffset;
            // Y is measured from the bottom of the drawable area, so a larger world Y gives a
            // smaller canvas Y.
            var yBase = m_canvasBounds.maxY - yOffset;
            CartesianPoint RemapPointToCanvasCoords(ICartesianPoint2D point)
            {
                var canvasX = xBase + (float)(scale * (point.X - worldBounds.Item1));
                var canvasY = yBase - (float)(scale * (point.Y - worldBounds.Item2));
                return new CartesianPoint(canvasX, canvasY);
            }
            var cartesianPath = new CartesianPoint[cartesianRawCoords.Count];
            for (var i = 0; i < cartesianRawCoords.Count; ++i)
            {
                cartesianPath[i] = RemapPointToCanvasCoords(cartesianRawCoords[i]);
            }
            return cartesianPath;
        }

        #endregion // IThumbnailPathGenerator Implementation
    }
}
