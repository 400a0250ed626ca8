/*
 * Provides a canvas whose drawing is written out as SVG. The constructor validates the size and
 * stream and creates a SkiaSharp SVG canvas over the stream. It then passes that canvas, a true
 * flag and the font registrar to CanvasBase. The helper is static because it must run before the
 * base constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    [ExcludeFromCodeCoverage]
    public class SvgCanvas : CanvasBase, ISvgCanvas
    {
        #region Constructors

        public SvgCanvas(float width, float height, IWriterStream writerStream, IFontRegistrar fontRegistrar) : base(CreateCanvas(width, height, writerStream), true, fontRegistrar)
        {
        }

        #endregion Constructors

        #region Methods

        private static SKCanvas CreateCanvas(float width, float height, IWriterStream writerStream)
        {
            // Any width below 1, such as 0.5, is rejected; height follows the same rule.
            if (width < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "Must be greater than 0.");
            }
            if (height < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(height), "Must be greater than 0.");
            }
            // Checked here because the stream is used before any constructor body could check it.
            if (writerStream is null)
            {
                throw new ArgumentNullException(nameof(writerStream));
            }
            // The SVG canvas covers a rectangle of width by height at the origin; FileWriterStream
            // derives from SKFileWStream and so passes this cast as an SKWStream.
            return SKSvgCanvas.Create(SKRect.Create(width, height), writerStream as SKWStream);
        }

        #endregion Methods
    }
}
