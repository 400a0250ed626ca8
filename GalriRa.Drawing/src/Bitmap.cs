/*
 * Wraps a SkiaSharp bitmap behind IBitmap. It can be built in three ways: as a blank image of a
 * given size, by decoding encoded bytes while reading their stored orientation into Origin, or
 * over an external pixel buffer. Resizing, subset extraction and cloning each wrap a new native
 * bitmap through the private constructor, carrying over the canvas factory and Origin. Drawing
 * only takes effect on the concrete Canvas type, and ApplyOriginTransformations redraws the pixels
 * upright through a canvas from the factory. After Dispose, the size, pixel and encoding
 * properties report empty values.
 */
using GalriRa.Drawing.Extensions;
using Qualefen.Extensions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;

namespace GalriRa.Drawing
{
  public class Bitmap : IBitmap
  {
    #region Fields
    /// <summary>
    /// Native pixel storage that every operation reads or writes through; this instance disposes
    /// it.
    /// </summary>
    private readonly SKBitmap m_bitmap;
    /// <summary>
    /// Turns the native bitmap into an ICanvas for CreateCanvas, and is passed unchanged to every
    /// bitmap derived from this one.
    /// </summary>
    private readonly CanvasFactory m_canvasFactory;
    /// <summary>
    /// Set only by the pixel-buffer constructor to describe the external buffer, and disposed
    /// together with the bitmap.
    /// </summary>
    private readonly SKPixmap m_pixmap;
    /// <summary>
    /// Checked by the properties so they return empty values once set; volatile so each read sees
    /// the latest value.
    /// </summary>
    private volatile bool m_isDisposed;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates a blank bitmap; Origin keeps its default value because there is no encoded
    /// orientation to read.
    /// </summary>
    public Bitmap(int width, int height, CanvasFactory canvasFactory)
    {
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width), "Must be greater than 0.");

      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height), "Must be greater than 0.");

      m_canvasFactory = canvasFactory ?? throw new ArgumentNullException(nameof(canvasFactory));
      m_bitmap = new SKBitmap(width, height, false);
    }

    public Bitmap(byte[] data, CanvasFactory canvasFactory)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));

      m_canvasFactory = canvasFactory ?? throw new ArgumentNullException(nameof(canvasFactory));

      // The codec is opened only to read the encoded orientation. The pixels are decoded
      // separately below, still in their stored orientation, so Origin tells
      // ApplyOriginTransformations how to turn them.
      using (var stream = new MemoryStream(data))
      using (var codec = SKCodec.Create(stream))
        Origin = codec.EncodedOrigin.ToImageOrigin();

      m_bitmap = SKBitmap.Decode(data);
    }
    /// <summary>
    /// Wraps pixels in an external buffer of width × height pixels in the given encoding; the
    /// buffer must stay valid while this bitmap uses it.
    /// </summary>
    public Bitmap(int width, int height, ColorEncoding colorEncoding, nint pixelBuffer, CanvasFactory canvasFactory)
    {
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width), "Must be greater than 0.");

      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height), "Must be greater than 0.");

      if (pixelBuffer == IntPtr.Zero)
        throw new ArgumentException("Pointer must not be null.", nameof(pixelBuffer));

      m_canvasFactory = canvasFactory ?? throw new ArgumentNullException(nameof(canvasFactory));
      m_pixmap = new SKPixmap(new SKImageInfo(width, height, colorEncoding.ToSKColorType()), pixelBuffer);
      m_bitmap = new SKBitmap();
      // Makes the empty bitmap point at the buffer the pixmap describes instead of allocating its
      // own pixels.
      InstallPixels(m_pixmap);
    }

    /// <summary>
    /// Takes over an already built native bitmap for derived results; nothing is checked because
    /// callers pass this instance's own factory and origin.
    /// </summary>
    private Bitmap(SKBitmap bitmap, CanvasFactory canvasFactory, ImageOrigin origin)
    {
      m_bitmap = bitmap;
      Origin = origin;
      m_canvasFactory = canvasFactory;
    }
    #endregion

    #region Destructors
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // A second call finds the flag set and does nothing, so the native objects are released only
      // once.
      if (!m_isDisposed && disposing)
      {
        m_isDisposed = true;
        m_bitmap.Dispose();
        m_pixmap?.Dispose();
      }
    }
    #endregion

    /// <inheritdoc />
    public int Width => m_isDisposed ? 0 : m_bitmap.Width;

    /// <inheritdoc />
    public int Height => m_isDisposed ? 0 : m_bitmap.Height;

    /// <inheritdoc />
    public IEnumerable<Color> Pixels => !m_isDisposed ? m_bitmap.Pixels.Select(p => p.ToColor()) : Array.Empty<Color>();

    /// <inheritdoc />
    public ColorEncoding ColorEncoding => m_isDisposed ? default : m_bitmap.ColorType.ToColorEncoding();

    /// <inheritdoc />
    public ImageOrigin Origin { get; }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    public bool Save(string filePath, ImageEncodingFormat format, int quality)
    {
      //Note: Quality must be between 0 and 100
      if (quality < 0 || quality > 100)
        throw new ArgumentOutOfRangeException(nameof(quality), "quality must be between 0 and 100 inclusive.");

      // Stays false when the file can't be opened, so the method reports failure instead of
      // throwing.
      var isSaved = false;
      using (SKFileWStream fileStream = new SKFileWStream(filePath))
      {
        if (fileStream.IsValid)
          isSaved = m_bitmap.Encode(fileStream, format.ToSKEncodedImageFormat(), quality);
      }
      return isSaved;
    }

    /// <inheritdoc />
    public IReadOnlyList<byte> Encode(ImageEncodingFormat format, int quality)
    {
      if (quality < 0 || quality > 100)
        throw new ArgumentOutOfRangeException(nameof(quality), "quality must be between 0 and 100 inclusive.");

      // ToArray gives the caller a managed byte array of the encoded image.
      return m_bitmap.Encode(format.ToSKEncodedImageFormat(), quality).ToArray();
    }

    /// <inheritdoc />
    public ICanvas CreateCanvas() => m_canvasFactory(m_bitmap);

    /// <summary>
    /// Draws the bitmap onto the canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="colorMatrix">The 4x5 color matrix.</param>
    [ExcludeFromCodeCoverage]
    public void DrawToCanvas(ICanvas canvas, float[] colorMatrix)
    {
      if (m_isDisposed)
        return;

      // Any other ICanvas implementation is silently ignored, because only the Skia-backed Canvas
      // can draw a native bitmap.
      if (canvas is Canvas skiaSharpCanvas)
        skiaSharpCanvas.DrawBitmap(m_bitmap, new Rectangle(0, 0, Width, Height), colorMatrix);
    }

    /// <summary>
    /// Draws the bitmap onto the canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    [ExcludeFromCodeCoverage]
    public void DrawToCanvas(ICanvas canvas)
    {
      if (!m_isDisposed && canvas is Canvas skiaSharpCanvas)
        skiaSharpCanvas.DrawBitmap(m_bitmap, new Rectangle(0, 0, Width, Height));
    }

    /// <summary>
    /// Draws the bitmap onto the canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="position">The position relatively to the top-left corner.</param>
    [ExcludeFromCodeCoverage]
    public void DrawToCanvas(ICanvas canvas, Point position)
    {
      if (!m_isDisposed && canvas is Canvas skiaSharpCanvas)
        skiaSharpCanvas.DrawBitmap(m_bitmap, new Rectangle(position.X, position.Y, Width, Height));
    }

    public IBitmap ResizeWithQuality(int width, int height, ResizeQuality quality)
    {
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width), "width must be greater than zero.");

      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height), "height must be greater than zero.");

      // Scales to exactly the requested size without keeping the aspect ratio; the returned
      // wrapper owns the new native bitmap.
      var would = m_bitmap.Resize(new SKSizeI(width, height), quality.ToSKFilterQuality());
      return new Bitmap(would, m_canvasFactory, Origin);
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    public IBitmap Resize(int width, int height, ResizeQuality quality = ResizeQuality.Low)
      => ResizeWithQuality(width, height, quality);

    public IBitmap ExtractSubset(Rectangle subsetBounds)
    {
      if (subsetBounds.Width < 1)
        throw new ArgumentOutOfRangeException(nameof(subsetBounds), "Width should be greater than 0.");

      if (subsetBounds.Height < 1)
        throw new ArgumentOutOfRangeException(nameof(subsetBounds), "Height should be greater than 0.");

      // Keeps the source's color and alpha type. Rectangle's Right and Bottom are Left+Width and
      // Top+Height, so bounds (10, 20, 30, 40) become SKRectI(10, 20, 40, 60).
      var newBitmap = new SKBitmap(subsetBounds.Width, subsetBounds.Height, m_bitmap.ColorType, m_bitmap.AlphaType);
      m_bitmap.ExtractSubset(newBitmap, new SKRectI(subsetBounds.Left, subsetBounds.Top, subsetBounds.Right, subsetBounds.Bottom));

      return new Bitmap(newBitmap, m_canvasFactory, Origin);
    }

    /// <inheritdoc />
    public IBitmap Clone() => new Bitmap(m_bitmap.Copy(), m_canvasFactory, Origin);

    /// <inheritdoc />
    public IBitmap Clone(ColorEncoding colorEncoding) => new Bitmap(m_bitmap.Copy(colorEncoding.ToSKColorType()), m_canvasFactory, Origin);

    /// <inheritdoc />
    public nint GetPixelsAddress() => m_bitmap.GetPixels();

    /// <inheritdoc />
    public Color GetPixelAt(int x, int y) => m_bitmap.GetPixel(x, y).ToColor();

    public IBitmap ApplyOriginTransformations()
    {
      // An upright image is returned as the same instance, not a copy, so disposing the result
      // disposes this bitmap too.
      if (ImageOrigin.TopLeft == Origin)
        return this;

      //Note: Equivalent to a 90° rotation
      var inverseWidthAndHeight = Origin >= ImageOrigin.LeftTop;
      var width = inverseWidthAndHeight ? Height : Width;
      var height = inverseWidthAndHeight ? Width : Height;

      var returnValue = new Bitmap(width, height, m_canvasFactory);
      using (var canvas = returnValue.CreateCanvas())
      {
        switch (Origin)
        {
          case ImageOrigin.BottomRight:
            //Note: Equivalent to a 180° rotation
            canvas.RotateDegrees(180, width / 2f, height / 2f);
            break;
          // Width is now the old height. The 90° turn about the top-left corner moves the image
          // into negative x, and translating by width shifts it back into view.
          case ImageOrigin.RightTop:
            //Note: Equivalent to a 90° rotation

            //Note: Applied second
            canvas.Translate(width, 0f);

            //Note: Applied first
            canvas.RotateDegrees(90);
            break;
          // The 270° turn moves the image into negative y, and translating by the new height
          // brings it back.
          case ImageOrigin.LeftBottom:
            //Note: Equivalent to a 270° rotation

            //Note: Applied second
            canvas.Translate(0, height);
            //Note: Applied first
            canvas.RotateDegrees(270);
            break;
          // Only the three orientations above are handled; any other non-TopLeft origin throws
          // after the blank result has been created.
          default:
            throw new NotSupportedException($"{Origin} is not supported yet.");
        }

        // Draws this bitmap at its own Width and Height through the transform set above, filling
        // the result bitmap's swapped or rotated area.
        DrawToCanvas(canvas);
      }
      return returnValue;
    }

    /// <summary>
    /// Called only by the pixel-buffer constructor, after m_bitmap has been created empty.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private void InstallPixels(SKPixmap pixmap)
    {
      //Note: When installing pixels natively the returned bitmap must be disposed or the caller would leak memory.
      if (!m_bitmap.InstallPixels(pixmap))
        throw new InvalidOperationException("Unable to install pixels from buffer.");
    }
  }
}
