/*
 * Adds the raster paint-surface event to the shared SkiaSharp view contract.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace GalriRa.UI.Controls.Canvas
{
    internal interface ISKCanvasView : ISKView
    {
        event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
    }
}
