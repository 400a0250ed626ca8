/*
 * Extends Style with text settings and measures text using a temporary SKPaint and SKFont. Both
 * are built from this style, and the font is resolved through the injected font registrar.
 * Equality and hashing add the text fields to the checks Style already makes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing.Extensions;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class TextStyle : Style, ITextStyle
    {
        #region Fields

        /// <summary>
        /// Used only when building the SKFont for measuring.
        /// </summary>
        private readonly IFontRegistrar m_fontRegistrar;

        #endregion Fields

        #region Constructors

        public TextStyle(IFontRegistrar fontRegistrar)
        {
            m_fontRegistrar = ThrowHelper.ThrowIfNull(fontRegistrar, nameof(fontRegistrar));
        }

        #endregion Constructors

        #region Properties

        public float TextSize { get; set; }

        /// <summary>
        /// Defaults to 1, meaning no horizontal stretch; TextSize defaults to 0.
        /// </summary>
        public float TextScaleX { get; set; } = 1;

        public string? FontFamily { get; set; }

        public FontStyle FontStyle { get; set; }

        public HorizontalAlignment HorizontalTextAlignment { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Turns text into glyph ids with the font, then measures them. The return value is the
        /// advance width widened to double. Bounds receive the glyph box relative to the text
        /// origin, where Top is usually negative because glyphs rise above the baseline.
        /// </summary>
        public double MeasureText(string text, out RectangleF bounds)
        {
            ThrowHelper.ThrowIfNull(text, nameof(text));

            SKRect skBounds = default;
            float result;
            // The paint and font are rebuilt on every call and disposed by the using blocks, so no
            // SkiaSharp object outlives the measurement.
            using (SKPaint skPaint = this.ToSKPaint())
            using (SKFont skFont = this.ToSKFont(m_fontRegistrar))
            {
                var glyphs = TextToGlyphs(text, skFont);
                result = skFont.MeasureText(glyphs, out skBounds, skPaint);
            }
            // RectangleF takes position then size, so Width and Height are used rather than Right
            // and Bottom.
            bounds = new RectangleF(skBounds.Left, skBounds.Top, skBounds.Width, skBounds.Height);
            return result;
        }

        private static ushort[] TextToGlyphs(string text, SKFont font)
        {
            // CountGlyphs sizes the array before GetGlyphs fills it; "abc" in a font covering
            // those letters gives three entries.
            var glyphs = new ushort[font.CountGlyphs(text)];
            font.GetGlyphs(text, glyphs);
            return glyphs;
        }

        #endregion Methods

        #region Interface Implementations

        #region IEquatable<ITextStyle>

        public override bool Equals(object obj)
        {
            return Equals(obj as TextStyle);
        }

        /// <summary>
        /// Casting to ITextStyle routes the comparison to the interface overload; a null argument
        /// yields false there.
        /// </summary>
        public bool Equals(TextStyle? other)
        {
            return Equals((ITextStyle)other);
        }

        public override int GetHashCode()
        {
            // Begins from the Style hash and then mixes in the text fields; a null FontFamily
            // hashes through EqualityComparer without throwing.
            var hashCode = unchecked(34079465 * -1521134295 + base.GetHashCode()) * -1521134295 + TextSize.GetHashCode();
            hashCode = hashCode * -1521134295 + TextScaleX.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FontFamily);
            hashCode = hashCode * -1521134295 + FontStyle.GetHashCode();
            hashCode = hashCode * -1521134295 + HorizontalTextAlignment.GetHashCode();
            return hashCode;
        }

        public bool Equals(ITextStyle? other)
        {
            // The Style check fails first on null, so the later field reads never see a null
            // other; font family comparison is ordinal and case-sensitive.
            return base.Equals(other) &&
                   TextSize == other.TextSize &&
                   TextScaleX == other.TextScaleX &&
                   FontFamily == other.FontFamily &&
                   FontStyle == other.FontStyle &&
                   HorizontalTextAlignment == other.HorizontalTextAlignment;
        }

        public static bool operator ==(TextStyle left, TextStyle right)
        {
            // Null-aware like the Style operator: two nulls are equal, and one null is unequal.
            return EqualityComparer<TextStyle>.Default.Equals(left, right);
        }

        public static bool operator !=(TextStyle left, TextStyle right)
        {
            return !(left == right);
        }

        #endregion IEquatable<ITextStyle>

        #endregion Interface Implementations
    }
}
