/*
 * Skia-backed canvas that Bitmap draws itself onto. One constructor creates its own SKCanvas over
 * a bitmap, the other wraps a caller's canvas, and each passes a different flag to the base.
 */
using Qualefen.Extensions;
using SkiaSharp;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Drawing
{
  public class Canvas : CanvasBase, ISKCanvasWrapper
  {
    [System.Obsolete("Instantiate via Autofac")]
    public Canvas(SKBitmap bitmap, IFontRegistrar fontRegistrar)
      : base(new SKCanvas(bitmap.ThrowIfNull(nameof(bitmap))), true, fontRegistrar)
    {
    }

    public Canvas(SKCanvas canvas, IFontRegistrar fontRegistrar)
      : base(canvas, false, fontRegistrar)
    {
    }

    [ExcludeFromCodeCoverage]
    internal void DrawBitmap(SKBitmap bitmap, Rectangle area, float[] colorMatrix)
    {
      using (var paint = new SKPaint())
      {
        // A null matrix draws the bitmap unfiltered; otherwise the 20 values become a color-matrix
        // filter on the drawn pixels.
        if (colorMatrix != null)
          paint.ColorFilter = SKColorFilter.CreateColorMatrix(colorMatrix);

        // The bitmap is stretched to fill area, converted from left/top/width/height to edge
        // coordinates.
        Canvas.DrawBitmap(bitmap, new SKRectI(area.Left, area.Top, area.Right, area.Bottom), paint);
      }
    }

    [ExcludeFromCodeCoverage]
    internal void DrawBitmap(SKBitmap bitmap, Rectangle area)
      => Canvas.DrawBitmap(bitmap, new SKRectI(area.Left, area.Top, area.Right, area.Bottom));
  }
}
