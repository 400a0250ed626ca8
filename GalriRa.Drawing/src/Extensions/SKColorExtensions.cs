/*
 * Converts a Skia color to System.Drawing.Color, mapping SKColor.Empty to Color.Empty and copying
 * the channels of any other color.
 */
using SkiaSharp;

using System.Drawing;

namespace GalriRa.Drawing.Extensions
{
	public static class SKColorExtensions
	{
		internal static Color ToColor(this SKColor skColor) => skColor == SKColor.Empty
			? Color.Empty
			: Color.FromArgb(skColor.Alpha, skColor.Red, skColor.Green, skColor.Blue);
	}
}
