/*
 * Shared SkiaSharp view members: the canvas size, a pixel-scaling switch and a redraw request.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace GalriRa.UI.Controls.Canvas;

internal interface ISKView
{
    SKSize CanvasSize { get; }
    bool IgnorePixelScaling { get; set; }
    void InvalidateSurface();
}
