using SkiaSharp;

using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class SKColorTypeExtensions
	{
		private static readonly Dictionary<SKColorType, ColorEncoding> s_mapping = new()
		{
			{ SKColorType.Unknown, ColorEncoding.Unknown },
			{ SKColorType.Alpha8, ColorEncoding.Alpha    },
			{ SKColorType.AlphaF16, ColorEncoding.AlphaF16 },
			{ SKColorType.Argb4444, ColorEncoding.Argb4444 },
			{ SKColorType.Bgra8888, ColorEncoding.Bgra8888 },
			{ SKColorType.Gray8, ColorEncoding.Gray8 },
			{ SKColorType.Rg1616, ColorEncoding.Rg1616 },
			{ SKColorType.Rgb101010x, ColorEncoding.Xrgb1010102 },
			{ SKColorType.Rgb565, ColorEncoding.Rgb565   },
			{ SKColorType.Rgb888x, ColorEncoding.Xrgb8888 },
			{ SKColorType.Rgba1010102, ColorEncoding.Rgba1010102 },
			{ SKColorType.Rgba8888, ColorEncoding.Rgba8888 },
			{ SKColorType.RgbaF16, ColorEncoding.RgbaF16 },
			{ SKColorType.RgbaF16Clamped, ColorEncoding.RgbaF16Clamped },
			{ SKColorType.RgbaF32, ColorEncoding.RgbaF32 },
		};

		internal static ColorEncoding ToColorEncoding(this SKColorType colorType)
		{
			// Unmapped colour types become Unknown instead of throwing.
			if (!s_mapping.TryGetValue(colorType, out var encodingType))
			{
				encodingType = ColorEncoding.Unknown;
			}

			return encodingType;
		}
	}
}
