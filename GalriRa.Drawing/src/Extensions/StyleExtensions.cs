/*
 * Builds an SKPaint from a style; color, fill mode, stroke width and antialiasing are always set,
 * and dash, image filter, mask filter and gradient shader are added only when present.
 */
using Qualefen.Extensions;

using SkiaSharp;

using System.Linq;

namespace GalriRa.Drawing.Extensions
{
	internal static class StyleExtensions
	{
		internal static SKPaint ToSKPaint(this IStyle style, IGradientBrush? gradientBrush = null, SKPath? path = null)
		{
			_ = style.ThrowIfNull(nameof(style));

			var skPaint = new SKPaint { Color = style.Color.ToSKColor(), Style = style.FillStyle.ToSKPaintStyle(), StrokeWidth = GetSKStrokeWidth(style.StrokeWidth), IsAntialias = style.AntiAlias };

			var strokeDash = style.StrokeDash;

			if (strokeDash != null)
			{
				// Dash intervals come straight from the style with a phase of 0.
				skPaint.PathEffect = SKPathEffect.CreateDash(strokeDash.ToArray(), 0);
			}

			var imageFilter = style.ImageFilter;

			if (imageFilter != null)
			{
				// The filter must be a Skia-backed wrapper; any other IImageFilter implementation
				// throws ArgumentException.
				skPaint.ImageFilter = imageFilter.ThrowIfMistyped<ISKImageFilterWrapper, IImageFilter>().SKImageFilter;
			}

			var maskFilter = style.MaskFilter;

			if (maskFilter != null)
			{
				skPaint.MaskFilter = maskFilter.ThrowIfMistyped<ISKMaskFilterWrapper, IMaskFilter>().SKMaskFilter;
			}

			// A shader is set only when a path is given, because its bounds place the gradient,
			// and only when the brush is the concrete GradientBrush.
			if (path is not null && gradientBrush is GradientBrush gb)
			{
				skPaint.Shader = gb.ToSKShader(path);
			}

			return skPaint;
		}

		/// <summary>
		/// A width of -1 becomes 0, which Skia draws as a hairline.
		/// </summary>
		private static float GetSKStrokeWidth(float strokeWidth) => strokeWidth == -1 ? 0 : strokeWidth;
	}
}
