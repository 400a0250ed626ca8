/*
 * Adds a nullable OpenGL paint-surface event to the shared SkiaSharp view contract.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace GalriRa.UI.Controls.Canvas;

internal interface ISKGlView : ISKView
{
    event EventHandler<SKPaintGLSurfaceEventArgs>? PaintSurface;
}
