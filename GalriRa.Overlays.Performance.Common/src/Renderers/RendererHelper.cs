using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Common.Renderers
{
    /// <summary>
    /// Helpers for measuring and drawing text in overlay renderers.
    /// </summary>
    public static class RendererHelper
    {
        /// <summary>
        /// Clip height is 1.15 times the measured text height, leaving room below the baseline; for
        /// a height of 20 the clip is 23 tall.
        /// </summary>
        private const float s_heightMult = 1.15f;
        /// <summary>
        /// The clip starts half a unit left of the text, and is one unit wider than the measured
        /// width, so edge pixels are not cut off.
        /// </summary>
        private static readonly float s_xOffset = 0.5f;
        private static readonly float s_widthOffset = 1f;

        /// <summary>
        /// Measures the width and height of the given text drawn with the given style.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="style">The style the text is drawn with.</param>
        /// <returns>The width and the height of the text.</returns>
        public static (float Width, float Height) MeasureText(this string text, ITextStyle style)
        {
            _ = text.ThrowIfNull();
            _ = style.ThrowIfNull();
            // MeasureText fills these bounds by reference; the height comes from the bounds while
            // the width is the return value.
            var bounds = default(RectangleF);
            var width = (float)style.MeasureText(text, out bounds);
            return (width, bounds.Height);
        }

        /// <summary>
        /// Measures the width of the given text drawn with the given style.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="style">The style the text is drawn with.</param>
        /// <returns>The width of the text.</returns>
        public static float MeasureTextWidth(string text, ITextStyle style)
        {
            _ = text.ThrowIfNull();
            _ = style.ThrowIfNull();
            var bounds = default(RectangleF);
            return (float)style.MeasureText(text, out bounds);
        }

        /// <summary>
        /// Measures the height of the given text drawn with the given style.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="style">The style the text is drawn with.</param>
        /// <returns>The height of the text.</returns>
        public static float MeasureTextHeight(string text, ITextStyle style)
        {
            _ = text.ThrowIfNull();
            _ = style.ThrowIfNull();
            var bounds = default(RectangleF);
            _ = style.MeasureText(text, out bounds);
            return bounds.Height;
        }

        /// <summary>
        /// Draws the given text clipped to a rectangle around its measured bounds.
        /// </summary>
        /// <param name="canvas">The canvas to draw on.</param>
        /// <param name="text">The text to draw.</param>
        /// <param name="x">The X coordinate of the text.</param>
        /// <param name="y">The Y coordinate of the text's baseline.</param>
        /// <param name="style">The style the text is drawn with.</param>
        public static void ClipAndDrawText([ValidatedNotNull] this ICanvas canvas, string text, float x, float y, ITextStyle style)
        {
            // Text is measured before the canvas state is saved, so a null text or style throws
            // before Save and leaves no unmatched Save.
            var (width, height) = MeasureText(text, style);
            // Save and Restore bracket the clip so it does not leak into later drawing on the same
            // canvas.
            canvas.Save();
            // The top edge is the baseline minus the text height, because y is the baseline and
            // the text extends upward from it.
            var clipRect = new RectangleF(x - s_xOffset, y - height, width + s_widthOffset, s_heightMult * height);
            canvas.ClipRect(clipRect, ClipOperation.Intersect, false);
            canvas.DrawText(text, x, y, style);
            canvas.Restore();
        }
    }
}
