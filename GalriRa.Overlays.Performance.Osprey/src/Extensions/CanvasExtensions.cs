/*
 * Moves and scales a canvas, then reads back its device clip bounds as a RectangleF; the two
 * overloads differ only in using a uniform or a per-axis scale.
 */
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Extensions;

public static class CanvasExtensions
{
    public static RectangleF NormalizeBounds(
        this ICanvas canvas,
        PointF offset,
        float scale)
    {
        canvas.ThrowIfNull(nameof(canvas));

        // Translate comes before Scale and neither is undone, so the canvas keeps both changes
        // after the call.
        canvas.Translate(offset.X, offset.Y);
        canvas.Scale(scale);

        return (RectangleF)canvas.GetDeviceClipBounds();
    }

    public static RectangleF NormalizeBounds(
        this ICanvas canvas,
        PointF offset,
        float scaleX,
        float scaleY)
    {
        canvas.ThrowIfNull(nameof(canvas));

        canvas.Translate(offset.X, offset.Y);
        canvas.Scale(scaleX, scaleY);

        return (RectangleF)canvas.GetDeviceClipBounds();
    }
}
