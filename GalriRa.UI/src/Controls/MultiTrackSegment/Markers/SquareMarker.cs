/*
 * Draws a square marker centred on a screen point, filled and then outlined with the base marker's
 * styles.
 */
using System.Diagnostics.CodeAnalysis;

using GalriRa.Drawing;

using Qualefen.Extensions;

using ICanvas = GalriRa.Drawing.ICanvas;
using RectangleF = System.Drawing.RectangleF;

namespace GalriRa.UI.Controls.MultiTrackSegment.Markers
{
    public class SquareMarker : ConfigurableMarker
    {
        #region IMarker Members
        /// <inheritdoc />
        public override void DrawMarker(ICanvas canvas, CartesianPoint markerPosition)
        {
            canvas.ThrowIfNull(nameof(canvas));

            float halfSize = (float)MarkerSize / 2;

            // The corner is moved back by half the size so the square is centred: size 20 at (50,
            // 50) spans 40 to 60 on each axis.
            RectangleF rectangle = new(markerPosition.X - halfSize, markerPosition.Y - halfSize, (float)MarkerSize, (float)MarkerSize);

            canvas.DrawRectangle(rectangle, MarkerFillStyle);
            canvas.DrawRectangle(rectangle, MarkerBorderStyle);
        }
        #endregion
    }
}
