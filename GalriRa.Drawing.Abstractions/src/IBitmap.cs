using System;
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.Drawing
{
    /// <summary>
    /// A disposable bitmap contract whose pixel memory is exposed through GetPixelsAddress, so the
    /// address is only usable while the bitmap is alive.
    /// </summary>
    public interface IBitmap : IDisposable
    {
        int Width { get; }

        int Height { get; }

        ColorEncoding ColorEncoding { get; }

        /// <summary>
        /// Gets the image pixels as an enumerable in the RGB format.
        /// </summary>
        IEnumerable<Color> Pixels { get; }

        ImageOrigin Origin { get; }

        /// <summary>
        /// The quality argument is passed to the encoder along with the format.
        /// </summary>
        bool Save(string filePath, ImageEncodingFormat format, int quality);

        /// <summary>
        /// Creates a new <see cref="ICanvas"/> for this <see cref="IBitmap"/>.
        /// </summary>
        ICanvas CreateCanvas();

        IReadOnlyList<byte> Encode(ImageEncodingFormat format, int quality);

        /// <summary>
        /// An optional color matrix is applied while drawing; null draws the bitmap unchanged.
        /// </summary>
        void DrawToCanvas(ICanvas canvas, float[] colorMatrix = null);

        void DrawToCanvas(ICanvas canvas, Point position);

        void DrawToCanvas(ICanvas canvas);

        /// <summary>
        /// Resizes the <see cref="IBitmap"/> to the specified width and height.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        IBitmap ResizeWithQuality(int width, int height, ResizeQuality quality);

        /// <summary>
        /// Kept for existing callers; its default quality is VeryLow.
        /// </summary>
        [Obsolete("Use ResizeWithQuality() instead.")]
        IBitmap Resize(int width, int height, ResizeQuality quality = ResizeQuality.VeryLow);

        /// <summary>
        /// Creates a copy of this <see cref="IBitmap"/>.
        /// </summary>
        IBitmap Clone();

        /// <summary>
        /// Creates a copy of this <see cref="IBitmap"/>.
        /// </summary>
        IBitmap Clone(ColorEncoding colorEncoding);

        /// <summary>
        /// Gets a pointer to  the memory address holding the pixels for this bitmap.
        /// </summary>
        nint GetPixelsAddress();

        /// <summary>
        /// Reads a single pixel at column x and row y.
        /// </summary>
        Color GetPixelAt(int x, int y);

        /// <summary>
        /// Returns a new bitmap covering only the given pixel rectangle.
        /// </summary>
        IBitmap ExtractSubset(Rectangle subsetBounds);

        /// <summary>
        /// Applies the <see cref="ImageOrigin"/> to this <see cref="IBitmap"/>.
        /// </summary>
        /// <returns></returns>
        IBitmap ApplyOriginTransformations();
    }
}
