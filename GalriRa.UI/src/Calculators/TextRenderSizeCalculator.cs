using SkiaSharp;

namespace GalriRa.UI.Calculators;

/// <summary>
/// Measures text with SkiaSharp in the default typeface, bold and italic as the font attributes
/// ask.
/// </summary>
public class TextRenderSizeCalculator : ITextRenderSizeCalculator
{
    public double CalculateWidth(string text, double fontSize, FontAttributes fontAttributes = FontAttributes.None, double totalHorizontalPadding = 0)
    {
        SKFontStyle style = new SKFontStyle(
            fontAttributes.HasFlag(FontAttributes.Bold) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
            SKFontStyleWidth.Normal,
            fontAttributes.HasFlag(FontAttributes.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
        using SKTypeface typeface = SKTypeface.FromFamilyName(null, style);
        using SKPaint paint = new SKPaint { Typeface = typeface, TextSize = (float)fontSize };
        return paint.MeasureText(text ?? string.Empty) + totalHorizontalPadding;
    }
}
