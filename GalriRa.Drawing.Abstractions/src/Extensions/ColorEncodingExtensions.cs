/*
 * Looks up how many bytes one pixel takes in each ColorEncoding, so code that walks raw pixel
 * memory knows how far to step per pixel.
 */
using System.Collections.Generic;

namespace GalriRa.Drawing.Extensions
{
    public static partial class ColorEncodingExtensions
    {
        /// <summary>
        /// Every ColorEncoding member has an entry, and Unknown maps to -1, so a negative result
        /// means the size is not known.
        /// </summary>
        private static readonly Dictionary<ColorEncoding, int> s_colorMapping = new()
        {
            { ColorEncoding.Unknown, -1 },
            { ColorEncoding.Alpha8, 1 },
            { ColorEncoding.AlphaF16, 2 },
            { ColorEncoding.ARGB4444, 2 },
            { ColorEncoding.BGRA8888, 4 },
            { ColorEncoding.Gray8, 1 },
            { ColorEncoding.RG1616, 4 },
            { ColorEncoding.RGB101010x, 4 },
            { ColorEncoding.RGB565, 2 },
            { ColorEncoding.RGB888x, 4 },
            { ColorEncoding.RGBA1010102, 4 },
            { ColorEncoding.RGBA8888, 4 },
            { ColorEncoding.RGBAF16, 8 },
            { ColorEncoding.RGBAF16Clamped, 8 },
            { ColorEncoding.RGBAF32, 16 },
        };


        public static int GetBytesPerPixel(this ColorEncoding encoding)
        {
            // An encoding absent from the table, such as an integer cast outside the enum's range,
            // also yields -1; for example, RGB888x gives 4 and RGBAF32 gives 16.
            return !s_colorMapping.TryGetValue(encoding, out var bytesPerPixel)
                ? -1
                : bytesPerPixel;
        }
    }
}
