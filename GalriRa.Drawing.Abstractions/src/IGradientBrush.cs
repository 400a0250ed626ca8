using System.Collections.Generic;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Linear gradient between two points, with its color stops.
    /// </summary>
    public interface IGradientBrush
    {
        (float X, float Y) StartPoint { get; }

        (float X, float Y) EndPoint { get; }

        IReadOnlyList<IGradientStop> GradientStops { get; }
    }

    /// <summary>
    /// Color is a packed uint, not a System.Drawing.Color, so callers must convert it themselves.
    /// </summary>
    public interface IGradientStop
    {
        /// <summary>
        /// The offset along the gradient at which the color is located from 0.0..1.0.
        /// </summary>
        float Offset { get; }

        /// <summary>
        /// The color to use for drawing its consecutive segment.
        /// </summary>
        uint Color { get; }
    }
}
