// Stand-in for SkiaSharp.Views.Maui.SKPaintSurfaceEventArgs and SKPaintGLSurfaceEventArgs (package
// SkiaSharp.Views.Maui.Core, not served): the surface to paint on.
namespace SkiaSharp.Views.Maui;

public class SKPaintSurfaceEventArgs : EventArgs
{
    public SKPaintSurfaceEventArgs(SKSurface surface) => Surface = surface;

    public SKSurface Surface { get; }
}

public class SKPaintGLSurfaceEventArgs : EventArgs
{
    public SKPaintGLSurfaceEventArgs(SKSurface surface) => Surface = surface;

    public SKSurface Surface { get; }
}
