/*
 * Holds mutable paint settings with value-style equality. Stroke width is normalised so every
 * non-positive value is stored as -1. Colour, fill style, width and anti-aliasing compare by
 * value. The filters and the dash list compare by reference, and the hash code mixes the same
 * fields.
 */
using System.Collections.Generic;
using System.Drawing;
using Qualefen.Extensions;
using GalriRa.Drawing.Extensions;

namespace GalriRa.Drawing
{
    public class Style : IStyle
    {
        #region Fields

        /// <summary>
        /// -1 means no stroke width has been set; the field starts there.
        /// </summary>
        private float m_strokeWidth = -1;

        #endregion Fields

        #region Properties

        public Color Color { get; set; }

        public FillStyle FillStyle { get; set; }

        /// <summary>
        /// Setting 0 or -3 stores -1, while 2.5 is kept, so equal inputs below or at zero all
        /// compare equal.
        /// </summary>
        public float StrokeWidth { get => m_strokeWidth; set => m_strokeWidth = value <= 0 ? -1 : value; }

        public bool AntiAlias { get; set; }

        public IImageFilter? ImageFilter { get; set; }

        public IMaskFilter? MaskFilter { get; set; }

        public IReadOnlyList<float>? StrokeDash { get; set; }

        #endregion Properties

        #region Interface Implementations

        #region IEquatable<IStyle>

        public override bool Equals(object obj)
        {
            // Non-Style objects become null through "as" and so compare unequal, even other IStyle
            // implementations.
            return Equals(obj as Style);
        }

        public bool Equals(IStyle? other)
        {
            // Filters and StrokeDash use reference equality: two separate lists holding the same
            // dash values make two styles unequal.
            return !(other is null) &&
                   Color.Equals(other.Color) &&
                   FillStyle == other.FillStyle &&
                   StrokeWidth == other.StrokeWidth &&
                   AntiAlias == other.AntiAlias &&
                   ReferenceEquals(ImageFilter, other.ImageFilter) &&
                   ReferenceEquals(MaskFilter, other.MaskFilter) &&
                   ReferenceEquals(StrokeDash, other.StrokeDash);
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed and folds in each field Equals checks, multiplying by a
            // constant between steps.
            var hashCode = 1271097915;
            hashCode = hashCode * -1521134295 + Color.GetHashCode();
            hashCode = hashCode * -1521134295 + FillStyle.GetHashCode();
            hashCode = hashCode * -1521134295 + StrokeWidth.GetHashCode();
            hashCode = hashCode * -1521134295 + AntiAlias.GetHashCode();
            hashCode = hashCode * -1521134295 + ImageFilter?.GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + MaskFilter?.GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + StrokeDash?.GetHashCode() ?? 0;
            return hashCode;
        }

        public static bool operator ==(Style left, Style right)
        {
            // The default comparer is null-aware: two nulls are equal, one null is unequal, and
            // otherwise it defers to Equals.
            return EqualityComparer<Style>.Default.Equals(left, right);
        }

        public static bool operator !=(Style left, Style right)
        {
            return !(left == right);
        }

        #endregion IEquatable<IStyle>

        #endregion Interface Implementations
    }
}
