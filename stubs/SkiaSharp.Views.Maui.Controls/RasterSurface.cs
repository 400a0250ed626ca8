// Part of the SkiaSharp.Views.Maui.Controls stand-in (package not served): the off-screen raster
// surface that the views paint on.
using Microsoft.Maui.Controls;

namespace SkiaSharp.Views.Maui.Controls;

internal static class RasterSurface
{
    internal static SKSize GetSize(VisualElement view) =>
        new((float)Math.Max(view.Width, 0), (float)Math.Max(view.Height, 0));

    /// <summary>
    /// Does nothing while the size is empty.
    /// </summary>
    internal static void Paint(SKSize size, Action<SKSurface> paint)
    {
        var info = new SKImageInfo((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        if (info.Width == 0 || info.Height == 0)
            return;
        using var surface = SKSurface.Create(info);
        surface.Canvas.Clear();
        paint(surface);
        surface.Canvas.Flush();
    }
}
