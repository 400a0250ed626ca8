/*
 * Converts System.Drawing points to Skia points; an integer point can become either an SKPointI or
 * a float SKPoint.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
	public static class PointExtensions
	{
		internal static SKPoint ToSKPoint(this System.Drawing.PointF point) => new(point.X, point.Y);

		internal static SKPointI ToSKPointI(this System.Drawing.Point point) => new(point.X, point.Y);

		internal static SKPoint ToSKPoint(this System.Drawing.Point point) => new(point.X, point.Y);
	}
}
