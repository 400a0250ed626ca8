/*
 * Converts the origin Skia reports for an encoded image into the library's ImageOrigin, keeping
 * the same eight corner orientations.
 */
using SkiaSharp;

using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class SKEncodedOriginExtensions
	{
		private static readonly Dictionary<SKEncodedOrigin, ImageOrigin> s_mapping = new()
		{
			{ SKEncodedOrigin.BottomLeft, ImageOrigin.BottomLeft },
			{ SKEncodedOrigin.BottomRight, ImageOrigin.BottomRight },
			{ SKEncodedOrigin.LeftBottom, ImageOrigin.LeftBottom },
			{ SKEncodedOrigin.LeftTop, ImageOrigin.LeftTop },
			{ SKEncodedOrigin.RightBottom, ImageOrigin.RightBottom },
			{ SKEncodedOrigin.RightTop, ImageOrigin.RightTop },
			{ SKEncodedOrigin.TopLeft, ImageOrigin.TopLeft },
			{ SKEncodedOrigin.TopRight, ImageOrigin.TopRight }
		};

		internal static ImageOrigin ToImageOrigin(this SKEncodedOrigin encodedOrigin)
		{
			// An origin that is not in the table is treated as TopLeft instead of throwing.
			if (!s_mapping.TryGetValue(encodedOrigin, out var decodingType))
			{
				decodingType = ImageOrigin.TopLeft;
			}

			return decodingType;
		}
	}
}
