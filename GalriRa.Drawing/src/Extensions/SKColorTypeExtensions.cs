/*
 * Translates Skia pixel color types into the library's ColorEncoding values through a static
 * lookup table, so callers can describe a bitmap's pixel layout without seeing SkiaSharp enums.
 */
using SkiaSharp;

using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class SKColorTypeExtensions
	{
		/// <summary>
		/// Each supported Skia color type is paired with the ColorEncoding of the same layout, and
		/// Unknown maps explicitly to Unknown.
		/// </summary>
		private static readonly Dictionary<SKColorType, ColorEncoding> s_mapping = new()
		{
			{ SKColorType.Unknown, ColorEncoding.Unknown },
			{ SKColorType.Alpha8, ColorEncoding.Alpha8   },
			{ SKColorType.AlphaF16, ColorEncoding.AlphaF16 },
			{ SKColorType.Argb4444, ColorEncoding.ARGB4444 },
			{ SKColorType.Bgra8888, ColorEncoding.BGRA8888 },
			{ SKColorType.Gray8, ColorEncoding.Gray8 },
			{ SKColorType.Rg1616, ColorEncoding.RG1616 },
			{ SKColorType.Rgb101010x, ColorEncoding.RGB101010x },
			{ SKColorType.Rgb565, ColorEncoding.RGB565   },
			{ SKColorType.Rgb888x, ColorEncoding.RGB888x },
			{ SKColorType.Rgba1010102, ColorEncoding.RGBA1010102 },
			{ SKColorType.Rgba8888, ColorEncoding.RGBA8888 },
			{ SKColorType.RgbaF16, ColorEncoding.RGBAF16 },
			{ SKColorType.RgbaF16Clamped, ColorEncoding.RGBAF16Clamped },
			{ SKColorType.RgbaF32, ColorEncoding.RGBAF32 },
		};

		internal static ColorEncoding ToColorEncoding(this SKColorType colorType)
		{
			// Color types missing from the table are reported as ColorEncoding.Unknown rather than
			// throwing, which is the same result as an explicit Unknown.
			if (!s_mapping.TryGetValue(colorType, out var encodingType))
			{
				encodingType = ColorEncoding.Unknown;
			}

			return encodingType;
		}
	}
}
