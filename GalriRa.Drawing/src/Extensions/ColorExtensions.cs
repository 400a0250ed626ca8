/*
 * Converts a System.Drawing Color to SKColor; an empty Color becomes SKColor.Empty, and any other
 * keeps its R, G, B and A channels.
 */
using System.Drawing;
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static class ColorExtensions
    {
        internal static SKColor ToSKColor(this Color color)
        {
            if (color.IsEmpty)
                return SKColor.Empty;
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }
}
