/*
 * Delegates that produce an ISKCanvasWrapper from either a new SKBitmap or an existing SKCanvas.
 */
using SkiaSharp;

namespace GalriRa.Drawing
{
	public delegate ISKCanvasWrapper CanvasFactory(SKBitmap bitmap);

	public delegate ISKCanvasWrapper CanvasFromSKCanvasFactory(SKCanvas canvas);
}
