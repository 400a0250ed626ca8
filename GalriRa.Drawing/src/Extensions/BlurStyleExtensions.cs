/*
 * Translates the library's BlurStyle values to SkiaSharp's SKBlurStyle through a fixed lookup
 * table, failing loudly on values the table lacks.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    internal static class BlurStyleExtensions
    {
        #region Fields

        /// <summary>
        /// None maps to SKBlurStyle.Normal, so a "no style" blur still blurs normally.
        /// </summary>
        private static readonly Dictionary<BlurStyle, SKBlurStyle> s_map = new Dictionary<BlurStyle, SKBlurStyle>()
        {
            {BlurStyle.None, SKBlurStyle.Normal},
            {BlurStyle.Solid, SKBlurStyle.Solid},
            {BlurStyle.Outer, SKBlurStyle.Outer},
            {BlurStyle.Inner, SKBlurStyle.Inner}
        };

        #endregion Fields

        #region Methods

        internal static SKBlurStyle ToSKBlurStyle(this BlurStyle blurStyle)
        {
            // Any value outside the four keys, such as an integer cast to BlurStyle, throws
            // instead of falling back to a default.
            if(!s_map.TryGetValue(blurStyle, out var skBlurStyle))
            {
                throw new NotSupportedException($"{nameof(blurStyle)} '{blurStyle}' does not map to a {nameof(SKBlurStyle)}.");
            }
            return skBlurStyle;
        }

        #endregion Methods
    }
}
