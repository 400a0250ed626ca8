/*
 * Paints a thumbnail in a fixed order. It clears to the background colour, strokes the path wide
 * in the outer colour, then strokes it narrow in the inner colour so a bordered line remains. It
 * then marks the start and, when far enough away, the end with circles. Three styles are built
 * once in the constructor from the factory and reused by every Draw call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using GalriRa.Drawing;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    public class ThumbnailDrawer : IThumbnailDrawer
    {
        #region Constants

        private const float s_innerTrackWidth = 4;

        private const float s_outerTrackWidth = 12;

        private const float s_beaconMarkerRadius = 8;

        #endregion // Constants

        #region Fields

        private readonly Color m_backgroundColor;

        private readonly IStyle m_outerTrackStyle;

        private readonly IStyle m_innerTrackStyle;

        private readonly IStyle m_beaconMarkerStyle;

        private const FillStyle s_trackFillStyle = FillStyle.Stroke;

        #endregion // Fields

        #region Constructors

        public ThumbnailDrawer(
            Func<IStyle> styleFactory,
            Color? innerTrackColor = null,
            Color? outerTrackColor = null,
            Color? backgroundColor = null,
            Color? beaconMarkerColor = null)
        {
            if (styleFactory is null)
                throw new ArgumentNullException(nameof(styleFactory));

            // Defaults are a transparent background, a dark slate gray outer track, a white inner
            // track and red markers.
            m_backgroundColor = backgroundColor ?? System.Drawing.Color.Transparent;

            m_outerTrackStyle = styleFactory.Invoke();
            m_outerTrackStyle.StrokeWidth = s_outerTrackWidth;
            m_outerTrackStyle.Color = outerTrackColor ?? Color.DarkSlateGray;
            m_outerTrackStyle.FillStyle = s_trackFillStyle;

            m_innerTrackStyle = styleFactory.Invoke();
            m_innerTrackStyle.StrokeWidth = s_innerTrackWidth;
            m_innerTrackStyle.Color = innerTrackColor ?? Color.White;
            m_innerTrackStyle.FillStyle = s_trackFillStyle;

            // Only the colour is set on the marker style; stroke width and fill style stay
            // whatever the factory provides.
            m_beaconMarkerStyle = styleFactory.Invoke();
            m_beaconMarkerStyle.Color = beaconMarkerColor ?? Color.Red;
        }

        #endregion // Constructors

        #region IThumbnailDrawer Implementation

        /// <inheritdoc/>
        public void Draw(IReadOnlyList<CartesianPoint> pointPath, ICanvasBase canvas)
        {
            if (pointPath is null)
                throw new ArgumentNullException(nameof(pointPath));

            if (canvas is null)
                throw new ArgumentNullException(nameof(canvas));

            canvas.Clear(m_backgroundColor);

            canvas.DrawPath(
                pointPath,
                m_outerTrackStyle,
                gradientBrush: null);

            canvas.DrawPath(
                pointPath,
                m_innerTrackStyle,
                gradientBrush: null);

            // Needs at least one point, because the first element is read without a count check.
            // With a single point, start and end coincide.
            var startPoint = pointPath[0];
            var endPoint = pointPath[pointPath.Count - 1];
            var deltaX = endPoint.X - startPoint.X;
            var deltaY = endPoint.Y - startPoint.Y;
            canvas.DrawCircle(startPoint, s_beaconMarkerRadius, m_beaconMarkerStyle);
            // The end marker is skipped when it would overlap the start marker, within 16 units.
            // For example, start (10,10) and end (20,20) are about 14.1 apart, so only one circle
            // is drawn.
            if (Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY)) > (2 * s_beaconMarkerRadius))
                canvas.DrawCircle(endPoint, s_beaconMarkerRadius, m_beaconMarkerStyle);
        }

        #endregion // IThumbnailDrawer Implementation
    }
}
