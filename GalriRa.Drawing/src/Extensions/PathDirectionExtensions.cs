/*
 * Translates PathDirection to SKPathDirection through a fixed table holding Clockwise and
 * CounterClockwise.
 */
using SkiaSharp;

using System;
using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
	public static class PathDirectionExtensions
	{
		private static readonly Dictionary<PathDirection, SKPathDirection> s_map = new() { { PathDirection.Clockwise, SKPathDirection.Clockwise }, { PathDirection.CounterClockwise, SKPathDirection.CounterClockwise } };

		internal static SKPathDirection ToSKPathDirection(this PathDirection pathDirection)
		{
			// An unmapped value throws NotSupportedException naming that value, instead of
			// returning a default direction.
			if (!s_map.TryGetValue(pathDirection, out var skPathDirection))
			{
				throw new NotSupportedException($"{nameof(pathDirection)} '{pathDirection}' does not map to a {nameof(SKPathDirection)}.");
			}

			return skPathDirection;
		}
	}
}
