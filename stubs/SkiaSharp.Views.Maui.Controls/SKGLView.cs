// Stand-in for SkiaSharp.Views.Maui.Controls.SKGLView (package not served): with no GPU or platform
// view, each InvalidateSurface, and each change of size, paints an off-screen raster surface of the
// view's size through PaintSurface. Only the members the program uses.
using Microsoft.Maui.Controls;

namespace SkiaSharp.Views.Maui.Controls;

public class SKGLView : View
{
    public event EventHandler<SKPaintGLSurfaceEventArgs>? PaintSurface;

    /// <summary>
    /// The size in pixels; with no display, one pixel per device-independent unit.
    /// </summary>
    public SKSize CanvasSize => RasterSurface.GetSize(this);

    public void InvalidateSurface() =>
        RasterSurface.Paint(CanvasSize, surface => PaintSurface?.Invoke(this, new SKPaintGLSurfaceEventArgs(surface)));

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        InvalidateSurface();
    }
}
