// Stand-in for SkiaSharp.Views.Maui.Controls.SKCanvasView (package not served): with no platform
// view to draw on, each InvalidateSurface, and each change of size, paints an off-screen raster
// surface of the view's size through PaintSurface. Only the members the program uses.
using Microsoft.Maui.Controls;

namespace SkiaSharp.Views.Maui.Controls;

public class SKCanvasView : View
{
    public static readonly BindableProperty IgnorePixelScalingProperty = BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false,
        propertyChanged: (bindable, _, _) => ((SKCanvasView)bindable).InvalidateSurface());

    public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

    /// <summary>
    /// The size in pixels; with no display, one pixel per device-independent unit.
    /// </summary>
    public SKSize CanvasSize => RasterSurface.GetSize(this);

    public bool IgnorePixelScaling
    {
        get => (bool)GetValue(IgnorePixelScalingProperty);
        set => SetValue(IgnorePixelScalingProperty, value);
    }

    public void InvalidateSurface() =>
        RasterSurface.Paint(CanvasSize, surface => PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface)));

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        InvalidateSurface();
    }
}
