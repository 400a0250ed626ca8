using System;
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Styles are mutable but equatable, so changing a style used as a key changes its equality.
    /// </summary>
    public interface IStyle : IEquatable<IStyle>
    {
        /// <summary>
        /// Marks a stroke as a hairline when assigned to StrokeWidth.
        /// </summary>
        const float HairlineStrokeWidth = -1f;

        Color Color { get; set; }

        FillStyle FillStyle { get; set; }

        float StrokeWidth { get; set; }

        bool AntiAlias { get; set; }

        IImageFilter ImageFilter { get; set; }

        IMaskFilter MaskFilter { get; set; }

        /// <summary>
        /// If empty, the path will be drawn normally. If one item long, its value will determine the length on-section of the dash pattern. If two items long,
        /// the length of the two items is the on-section and the off-section. If more than two items long, the listed values are: on, off, on, off, on and so on... 
        /// If more than two entries, does not equal the total, all values will be divided by the total to even them out. Therefore, if entries are required for
        /// gaps they must be included within the list. 
        /// </summary>
        IReadOnlyList<float> StrokeDash { get; set; }
    }
}
