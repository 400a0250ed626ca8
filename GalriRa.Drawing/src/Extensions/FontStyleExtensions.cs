/*
 * Turns FontStyle flags into an SKFontStyle: Bold and Italic give BoldItalic, one flag gives its
 * match, and neither gives Normal.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static class FontStyleExtensions
    {
        #region Methods

        internal static SKFontStyle ToSKFontStyle(this FontStyle fontStyle)
        {
            SKFontStyle skStyle = SKFontStyle.Normal;
            if (fontStyle.HasFlag(FontStyle.Bold))
            {
                skStyle = fontStyle.HasFlag(FontStyle.Italic) ? SKFontStyle.BoldItalic : SKFontStyle.Bold;
            }
            else if (fontStyle.HasFlag(FontStyle.Italic))
            {
                skStyle = SKFontStyle.Italic;
            }
            return skStyle;
        }

        #endregion Methods
    }
}
