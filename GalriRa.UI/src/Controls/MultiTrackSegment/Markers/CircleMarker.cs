/*
 * Draws a circle marker centred on a screen point, filled and then outlined with the base marker's
 * styles.
 */
using System.Diagnostics.CodeAnalysis;

using GalriRa.Drawing;

using Qualefen.Extensions;

using ICanvas = GalriRa.Drawing.ICanvas;

namespace GalriRa.UI.Controls.MultiTrackSegment.Markers
{
    public class CircleMarker : ConfigurableMarker
    {
        #region IMarker Members
        /// <inheritdoc />
        public override void DrawMarker(ICanvas canvas, CartesianPoint markerPosition)
        {
            canvas.ThrowIfNull(nameof(canvas));

            // MarkerSize is the diameter, so the default of 20 gives a radius of 10.
            float radius = (float)MarkerSize /2;

            canvas.DrawCircle(markerPosition, radius, MarkerFillStyle);
            canvas.DrawCircle(markerPosition, radius, MarkerBorderStyle);
        }
        #endregion
    }
}
