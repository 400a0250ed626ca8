using System.Collections.Generic;
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static class ColorEncodingExtensions
    {
        #region Fields

        /// <summary>
        /// One entry per ColorEncoding value, matched by name to SkiaSharp color types.
        /// </summary>
        private static readonly Dictionary<ColorEncoding, SKColorType> s_colorMapping = new Dictionary<ColorEncoding, SKColorType>
        {
            {ColorEncoding.Unknown, SKColorType.Unknown },
            {ColorEncoding.Alpha8, SKColorType.Alpha8 },
            {ColorEncoding.AlphaF16, SKColorType.AlphaF16 },
            {ColorEncoding.Argb4444, SKColorType.Argb4444 },
            {ColorEncoding.Bgra8888, SKColorType.Bgra8888 },
            {ColorEncoding.Gray8, SKColorType.Gray8 },
            {ColorEncoding.Rg1616, SKColorType.Rg1616 },
            {ColorEncoding.Rgb101010X, SKColorType.Rgb101010x },
            {ColorEncoding.Rgb565, SKColorType.Rgb565 },
            {ColorEncoding.Rgb888X, SKColorType.Rgb888x },
            {ColorEncoding.Rgba1010102, SKColorType.Rgba1010102 },
            {ColorEncoding.Rgba8888, SKColorType.Rgba8888 },
            {ColorEncoding.RgbaF16, SKColorType.RgbaF16 },
            {ColorEncoding.RgbaF16Clamped, SKColorType.RgbaF16Clamped },
            {ColorEncoding.RgbaF32, SKColorType.RgbaF32 }
        };

        #endregion Fields

        #region Methods

        internal static SKColorType ToSKColorType(this ColorEncoding encoding)
        {
            // Values missing from the table map to Unknown rather than throwing, unlike the blur
            // style mapping.
            if (!s_colorMapping.TryGetValue(encoding, out var skColorType))
            {
                return SKColorType.Unknown;
            }
            return skColorType;
        }

        #endregion Methods
    }
}
