/*
 * Translates PathArcSize values to SKPathArcSize through a fixed two-entry table.
 */
using SkiaSharp;

using System;
using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class PathArcSizeExtensions
	{
		private static readonly Dictionary<PathArcSize, SKPathArcSize> s_map = new() { { PathArcSize.Large, SKPathArcSize.Large }, { PathArcSize.Small, SKPathArcSize.Small } };

		internal static SKPathArcSize ToSKPathArcSize(this PathArcSize pathArcSize)
		{
			// Values other than Large and Small, such as an undefined enum cast, throw
			// NotSupportedException.
			if (!s_map.TryGetValue(pathArcSize, out var skPathArcSize))
			{
				throw new NotSupportedException($"{nameof(pathArcSize)} '{pathArcSize}' does not map to a {nameof(SKPathArcSize)}.");
			}

			return skPathArcSize;
		}
	}
}
