/*
 * Converts Skia rectangles back to System.Drawing ones, turning Left/Top/Right/Bottom edges into
 * an origin plus Width and Height.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
	public static class SKRectExtensions
	{
		internal static System.Drawing.RectangleF ToRectangleF(this SKRect rect) => new(rect.Left, rect.Top, rect.Width, rect.Height);

		internal static System.Drawing.Rectangle ToRectangle(this SKRectI rect) => new(rect.Left, rect.Top, rect.Width, rect.Height);
	}
}
