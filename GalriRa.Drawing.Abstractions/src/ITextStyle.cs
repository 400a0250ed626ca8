/*
 * Extends IStyle with font family, style, size, horizontal scale and alignment. It also measures
 * text, returning a double and giving the bounds through an out parameter.
 */
using System;
using System.Drawing;

namespace GalriRa.Drawing
{
    public interface ITextStyle : IStyle, IEquatable<IStyle>, IEquatable<ITextStyle>
    {
        float TextSize { get; set; }

        float TextScaleX { get; set; }

        string FontFamily { get; set; }

        FontStyle FontStyle { get; set; }

        HorizontalAlignment HorizontalTextAlignment { get; set; }

        double MeasureText(string text, out RectangleF bounds);
    }
}
