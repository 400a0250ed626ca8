/*
 * Converts System.Drawing rectangles to Skia rectangles.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
	public static class RectangleExtensions
	{
		/// <summary>
		/// Skia rectangles take edges, not size: X 10 with Width 5 gives Left 10 and Right 15.
		/// </summary>
		internal static SKRect ToSKRect(this System.Drawing.RectangleF rect) => new(rect.X, rect.Y, rect.Right, rect.Bottom);

		internal static SKRectI ToSKRectI(this System.Drawing.Rectangle rect) => new(rect.X, rect.Y, rect.Right, rect.Bottom);

		internal static SKRect ToSKRect(this System.Drawing.Rectangle rect) => new(rect.X, rect.Y, rect.Right, rect.Bottom);
	}
}
