/*
 * Resolves a text style to an SKFont, preferring font files the registrar knows about and
 * otherwise asking Skia for a family with the style's font style.
 */
using Qualefen.Extensions;

using SkiaSharp;

using System;
using System.Collections.Concurrent;
using System.IO;

namespace GalriRa.Drawing.Extensions
{
	public static class TextStyleExtensions
	{
		/// <summary>
		/// Typefaces loaded from files, keyed by file path and shared across threads for the life
		/// of the process.
		/// </summary>
		private static readonly ConcurrentDictionary<string, SKTypeface> s_fileFontCache = new();

		internal static SKFont ToSKFont(this ITextStyle textStyle, IFontRegistrar fontRegistrar)
		{
			_ = textStyle.ThrowIfNull(nameof(textStyle));
			_ = fontRegistrar.ThrowIfNull(nameof(fontRegistrar));

			var typeface = ToSKTypeface(textStyle, fontRegistrar);

			return new(typeface, textStyle.TextSize, textStyle.TextScaleX);
		}

		private static SKTypeface ToSKTypeface(this ITextStyle textStyle, IFontRegistrar fontRegistrar)
		{
			var fontFamily = textStyle.FontFamily;

			if (fontFamily != null)
			{
				var (found, filePath) = fontRegistrar.HasFont(fontFamily);

				if (found)
				{
					// A failed load stores null for that path, so later calls skip the file and
					// fall through to the family lookup.
					var typeFace = s_fileFontCache.GetOrAdd(filePath!, CreateFrom!);

					if (typeFace != null)
					{
						return typeFace;
					}
				}
			}

			// Reached when no family is set, when the registrar lacks the family, or when loading
			// from the file gave null.
			return SKTypeface.FromFamilyName(fontFamily, textStyle.FontStyle.ToSKFontStyle());

			static SKTypeface CreateFrom(string filePath)
			{
				var skTypeFace = SKTypeface.FromFile(filePath, 0);

				if (skTypeFace == null)
				{
					try
					{
						// A second attempt reads the file through a stream when loading by path
						// returned null; any exception is swallowed and leaves the result null.
						skTypeFace = SKTypeface.FromStream(File.OpenRead(filePath), 0);
					}
					catch (Exception)
					{
					}
				}

				return skTypeFace;
			}
		}
	}
}
