/*
 * Maps the library's image encoding formats to Skia's encoded image formats; only BMP, JPEG and
 * PNG have entries.
 */
using SkiaSharp;

using System;
using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class ImageEncodingFormatExtensions
	{
		private static Dictionary<ImageEncodingFormat, SKEncodedImageFormat> s_mapping = new() { { ImageEncodingFormat.BMP, SKEncodedImageFormat.Bmp }, { ImageEncodingFormat.JPEG, SKEncodedImageFormat.Jpeg }, { ImageEncodingFormat.PNG, SKEncodedImageFormat.Png } };

		internal static SKEncodedImageFormat ToSKEncodedImageFormat(this ImageEncodingFormat format)
		{
			// Any format outside the three mapped values throws ArgumentException rather than
			// falling back to a default.
			if (!s_mapping.TryGetValue(format, out var skImageFormat))
			{
				throw new ArgumentException("Unsupported format.", nameof(format));
			}

			return skImageFormat;
		}
	}
}
