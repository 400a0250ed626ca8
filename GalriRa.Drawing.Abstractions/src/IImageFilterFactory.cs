using System.Drawing;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Builds shadow image filters; dX and dY are the offset, and sigmaX and sigmaY are the blur
    /// spread on each axis.
    /// </summary>
    public interface IImageFilterFactory
    {
        /// <summary>
        /// Creates an image filter that draws a drop shadow under the input content.
        /// </summary>
        IImageFilter CreateDropShadow(
            float dX,
            float dY,
            float sigmaX,
            float sigmaY,
            Color color);

        /// <summary>
        /// Creates an image filter that draws a drop shadow, not including the input content.
        /// </summary>
        IImageFilter CreateDropShadowOnly(
            float dX,
            float dY,
            float sigmaX,
            float sigmaY,
            Color color);
    }
}
