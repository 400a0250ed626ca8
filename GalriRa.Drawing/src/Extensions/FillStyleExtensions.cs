/*
 * Turns the FillStyle flags into one SKPaintStyle: Fill and Stroke together give StrokeAndFill,
 * and either flag alone gives its match.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static class FillStyleExtensions
    {
        #region Methods

        internal static SKPaintStyle ToSKPaintStyle(this FillStyle fillStyle)
        {
            // When neither flag is set, the method returns this enum default.
            SKPaintStyle skStyle = default;
            if (fillStyle.HasFlag(FillStyle.Fill))
            {
                skStyle = fillStyle.HasFlag(FillStyle.Stroke) ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Fill;
            }
            else if (fillStyle.HasFlag(FillStyle.Stroke))
            {
                skStyle = SKPaintStyle.Stroke;
            }
            return skStyle;
        }

        #endregion Methods
    }
}
