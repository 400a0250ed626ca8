/*
 * Draws an elapsed time right-aligned on a baseline set by a design height and a bottom padding.
 * The constructor builds a fill style with an optional drop shadow, and an outline style only when
 * a positive stroke width is given. RenderOverlay skips drawing when the overlay has no elapsed
 * time. Otherwise it scales the canvas by height alone and hands the local clip bounds to Draw,
 * which formats the time through FormattedDurationHelper and draws the outline before the fill.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public abstract class ElapsedTimeOverlayRendererBase : OverlayRendererBase<IElapsedTimeOverlay>
{
    private static readonly Color s_textColor = Color.White;

    /// <summary>
    /// Design height: the vertical scale is the clip height divided by this value, and the text
    /// baseline is measured from it.
    /// </summary>
    private readonly float m_height;
    private readonly float m_bottomTextPadding;

    private readonly ITextStyle m_timeTextFillStyle;
    private readonly ITextStyle m_timeTextStrokeStyle;

    private readonly bool m_hasStroke;

    protected ElapsedTimeOverlayRendererBase(Func<ITextStyle> textStyleFactory, string fontFamily, float fontSize,
        float height, float bottomTextPadding = 0, IImageFilter? dropShadowFilter = null, float? strokeWidth = null)
    {
        ThrowHelper.ThrowIfNull(textStyleFactory, nameof(textStyleFactory));
        m_height = height;
        m_bottomTextPadding = bottomTextPadding;
        // This is a lifted comparison, so a null strokeWidth gives false, no outline style is
        // created, and Draw skips the outline.
        m_hasStroke = strokeWidth > 0;

        m_timeTextFillStyle = textStyleFactory.Invoke();

        m_timeTextFillStyle.Color = s_textColor;
        m_timeTextFillStyle.AntiAlias = true;
        m_timeTextFillStyle.TextSize = fontSize;
        m_timeTextFillStyle.FontStyle = FontStyle.None;
        m_timeTextFillStyle.FillStyle = FillStyle.Fill;
        m_timeTextFillStyle.FontFamily = fontFamily;
        // The drop shadow is set on the fill style only. The outline style carries no filter.
        m_timeTextFillStyle.ImageFilter = dropShadowFilter;

        if (m_hasStroke)
        {
            m_timeTextStrokeStyle = textStyleFactory.Invoke();
            m_timeTextStrokeStyle.Color = Color.Black;
            m_timeTextStrokeStyle.AntiAlias = true;
            m_timeTextStrokeStyle.TextSize = fontSize;
            m_timeTextStrokeStyle.FontStyle = FontStyle.None;
            m_timeTextStrokeStyle.FillStyle = FillStyle.Stroke;
            m_timeTextStrokeStyle.StrokeWidth = (float) strokeWidth.Value;
            m_timeTextStrokeStyle.FontFamily = fontFamily;
        }
    }

    protected override void RenderOverlay(IElapsedTimeOverlay overlay, ICanvas canvas)
    {
        ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
        ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

        var elapsedTime = overlay.ElapsedTime;

        // A missing time draws nothing. The method returns before Save, so the canvas state is
        // left untouched.
        if (elapsedTime == null)
            return;

        var clipBounds = canvas.GetDeviceClipBounds();

        // Only the height is fitted, so a wide time string is not shrunk to fit the width.
        // Example: a clip height of 60 with a design height of 30 gives a factor of 2.
        var scalingFactor = clipBounds.Height / m_height;

        canvas.Save();
        canvas.NormalizeBounds(clipBounds.Location, scalingFactor);

        // The local clip bounds are read after scaling, so their right edge is in the same units
        // as the measured text width.
        Draw(canvas, elapsedTime.Value, canvas.GetLocalClipBounds(), scalingFactor);

        canvas.Restore();
    }

    private void Draw(ICanvas canvas, TimeSpan elapsedTime, RectangleF bounds, float scale)
    {
        var formattedTime = FormattedDurationHelper.FormatTimeAccordingToDuration(elapsedTime);

        // The width is measured with the fill style, and the outline is placed at the same x.
        var textWidth = RendererHelper.MeasureTextWidth(formattedTime, m_timeTextFillStyle);

        if (m_hasStroke)
        {
            // X is the right edge less the text width. Example: a right edge of 120 and a 50-wide
            // text give 70. The baseline is the design height less the bottom padding.
            canvas.DrawText(formattedTime, bounds.Right - textWidth, m_height - m_bottomTextPadding, m_timeTextStrokeStyle);
        }

        RendererHelper.ClipAndDrawText(canvas, formattedTime, bounds.Right - textWidth, m_height - m_bottomTextPadding, m_timeTextFillStyle);
    }
}
