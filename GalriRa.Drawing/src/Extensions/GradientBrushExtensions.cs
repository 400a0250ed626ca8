/*
 * Converts a gradient brush into a Skia linear-gradient shader whose start and end points are
 * placed inside a given path's bounds.
 */
using Qualefen.Extensions;

using SkiaSharp;

using System.Linq;

namespace GalriRa.Drawing.Extensions
{
	internal static class GradientBrushExtensions
	{
		internal static SKShader ToSKShader(this IGradientBrush brush, SKPath path)
		{
			_ = brush.ThrowIfNull(nameof(brush));
			_ = path.ThrowIfNull(nameof(path));

			var bounds = path.Bounds;

			// Brush points are fractions of the path bounds: with Left 10 and Width 100, a start X
			// of 0.5 maps to 60.
			var startPoint = new SKPoint((float)(brush.StartPoint.X * bounds.Width + bounds.Left), (float)(brush.StartPoint.Y * bounds.Height + bounds.Top));
			var endPoint = new SKPoint((float)(brush.EndPoint.X * bounds.Width + bounds.Left), (float)(brush.EndPoint.Y * bounds.Height + bounds.Top));

			var gradientStops = brush.GradientStops;
			var colors = gradientStops.Select(gs => new SKColor(gs.Color)).ToArray();
			// Colors and offsets stay index-aligned, with one entry per gradient stop.
			var positions = gradientStops.Select(gs => gs.Offset).ToArray();

			return SKShader.CreateLinearGradient(startPoint, endPoint, colors, positions, SKShaderTileMode.Clamp);
		}
	}
}
