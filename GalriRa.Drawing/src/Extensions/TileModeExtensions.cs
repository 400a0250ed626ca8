/*
 * Translates the library's TileMode values to Skia shader tile modes, covering Clamp, Decal,
 * Mirror and Repeat.
 */
using SkiaSharp;

using System;
using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class TileModeExtensions
	{
		private static readonly Dictionary<TileMode, SKShaderTileMode> s_map = new()
		{
			{ TileMode.Clamp, SKShaderTileMode.Clamp },
			{ TileMode.Decal, SKShaderTileMode.Decal },
			{ TileMode.Mirror, SKShaderTileMode.Mirror },
			{ TileMode.Repeat, SKShaderTileMode.Repeat }
		};

		internal static SKShaderTileMode ToSKShaderTileMode(this TileMode tileMode)
		{
			// An unmapped value throws NotSupportedException naming that value rather than
			// defaulting to Clamp.
			if (!s_map.TryGetValue(tileMode, out var skShaderTileMode))
			{
				throw new NotSupportedException($"{nameof(tileMode)} '{tileMode}' does not map to a {nameof(SKShaderTileMode)}.");
			}

			return skShaderTileMode;
		}
	}
}
