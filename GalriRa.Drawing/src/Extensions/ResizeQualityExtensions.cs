/*
 * Maps resize quality levels to Skia filter qualities, with VeryLow becoming None.
 */
using SkiaSharp;

using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class ResizeQualityExtensions
	{
		private static Dictionary<ResizeQuality, SKFilterQuality> s_mapping = new()
		{
			{ ResizeQuality.VeryLow, SKFilterQuality.None },
			{ ResizeQuality.Low, SKFilterQuality.Low },
			{ ResizeQuality.Medium, SKFilterQuality.Medium },
			{ ResizeQuality.High, SKFilterQuality.High }
		};

		internal static SKFilterQuality ToSKFilterQuality(this ResizeQuality quality)
		{
			// Unmapped values fall back to SKFilterQuality.None, the same result as VeryLow,
			// instead of throwing.
			if (!s_mapping.TryGetValue(quality, out var skQuality))
			{
				skQuality = SKFilterQuality.None;
			}

			return skQuality;
		}
	}
}
