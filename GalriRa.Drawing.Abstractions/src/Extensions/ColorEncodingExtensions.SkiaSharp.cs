/*
 * Maps the library's color encodings to SkiaSharp color types through a fixed table built once
 * with the type. Each encoding is paired with the SkiaSharp type of the matching name.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static partial class ColorEncodingExtensions
    {
        #region Fields

        /// <summary>
        /// Only read after the static initializer fills it, so a new encoding needs an entry here
        /// or it converts as Unknown.
        /// </summary>
        private static readonly Dictionary<ColorEncoding, SKColorType> s_skColorTypeMapping = new Dictionary<ColorEncoding, SKColorType>
        {
            {ColorEncoding.Unknown, SKColorType.Unknown },
            {ColorEncoding.Alpha8, SKColorType.Alpha8 },
            {ColorEncoding.AlphaF16, SKColorType.AlphaF16 },
            {ColorEncoding.ARGB4444, SKColorType.Argb4444 },
            {ColorEncoding.BGRA8888, SKColorType.Bgra8888 },
            {ColorEncoding.Gray8, SKColorType.Gray8 },
            {ColorEncoding.RG1616, SKColorType.Rg1616 },
            {ColorEncoding.RGB101010x, SKColorType.Rgb101010x },
            {ColorEncoding.RGB565, SKColorType.Rgb565 },
            {ColorEncoding.RGB888x, SKColorType.Rgb888x },
            {ColorEncoding.RGBA1010102, SKColorType.Rgba1010102 },
            {ColorEncoding.RGBA8888, SKColorType.Rgba8888 },
            {ColorEncoding.RGBAF16, SKColorType.RgbaF16 },
            {ColorEncoding.RGBAF16Clamped, SKColorType.RgbaF16Clamped },
            {ColorEncoding.RGBAF32, SKColorType.RgbaF32 }
        };

        #endregion Fields

        #region Methods

        internal static SKColorType ToSKColorType(this ColorEncoding encoding)
        {
            // Unmapped encodings return SKColorType.Unknown rather than throwing, the same value
            // that Unknown maps to.
            if (!s_skColorTypeMapping.TryGetValue(encoding, out var skColorType))
            {
                return SKColorType.Unknown;
            }
            return skColorType;
        }

        #endregion Methods
    }
}
