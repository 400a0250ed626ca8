/*
 * Draws one performance-timer row, with a label naming the timed run on the left and the run's
 * duration right-aligned on the same baseline. When a positive stroke width is given, each text is
 * drawn twice: first with a black stroke style, then with the white fill style on top for
 * legibility. RenderOverlay scales the canvas by the clip height over the design height. DrawTimer
 * caches the label provider for the current tag, so the table is consulted only when the tag
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using OverlayTag = GalriRa.Tags.Overlays.Schema.OverlayTag;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public abstract class PerformanceTimerOverlayRendererBase : OverlayRendererBase<IPerformanceTimerOverlay>
{
    /// <summary>
    /// Each entry reads its resource string when invoked rather than storing it. A tag with no
    /// entry produces an empty label.
    /// </summary>
    private static readonly Dictionary<OverlayTag, Func<string>> s_labelTextProviders = new()
    {
        {OverlayTags.PerformanceTimer0To60Mph, () => Resources.PerformanceTimer0To60Mph},
        {OverlayTags.PerformanceTimer0To100Mph, () => Resources.PerformanceTimer0To100Mph},
        {OverlayTags.PerformanceTimer0To100To0Mph, () => Resources.PerformanceTimer0To100To0Mph},
        {OverlayTags.PerformanceTimerStandingQuarterMile, () => Resources.PerformanceTimerStandingQuarterMile},
        {OverlayTags.PerformanceTimer0To160Kph, () => Resources.PerformanceTimer0To160Kph},
        {OverlayTags.PerformanceTimer0To160To0Kph, () => Resources.PerformanceTimer0To160To0Kph},
        {OverlayTags.PerformanceTimer0To96Kph, () => Resources.PerformanceTimer0To96Kph},
        {OverlayTags.PerformanceTimerStanding402Metres, () => Resources.PerformanceTimerStanding402Metres},
        {OverlayTags.PerformanceTimerVelocityXToX, () => Resources.PerformanceTimerXtoX},
    };
    
    private readonly IUnitsDatabaseService m_unitsDatabaseService;
    private readonly ITextStyle m_textFillStyle;
    private readonly ITextStyle? m_textStrokeStyle;
    private readonly bool m_hasStroke;
    /// <summary>
    /// The tag seen on the last frame and its provider. The provider stays null when that tag had
    /// no entry in the table.
    /// </summary>
    private OverlayTag? m_currentOverlayTag;
    private Func<string> m_currentLabelTextProvider = null!;

    private const float s_textY = 110;
    
    private readonly float m_height;
    private readonly float m_startTextPadding;
    private readonly float m_topTextPadding;

    private const float s_textOffsetY = 7.5f;
    
    private const string s_defaultValue = "0.00";

    protected PerformanceTimerOverlayRendererBase(Func<ITextStyle> textStyleFactory,
        IFontRegistrar fontRegistrar,
        IUnitsDatabaseService unitsDatabaseService,
        string fontFamily,
        float fontSize,
        float height,
        IImageFilter? dropShadowFilter = null,
        float paddingStart = 0.0f,
        float paddingTop = 0.0f,
        float? strokeWidth = null)
    {
        textStyleFactory.ThrowIfNull();
        fontRegistrar.ThrowIfNull();
        m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();
        m_height = height;
        m_startTextPadding = paddingStart;
        m_topTextPadding = paddingTop;
        // A null, zero or negative stroke width means no stroke style is created, and only the
        // fill pass is drawn.
        m_hasStroke = strokeWidth.GetValueOrDefault() > 0 && strokeWidth.HasValue;

        m_textFillStyle = textStyleFactory.Invoke();
        m_textFillStyle.Color = Color.White;
        m_textFillStyle.AntiAlias = true;
        m_textFillStyle.TextSize = fontSize;
        m_textFillStyle.FontStyle = FontStyle.None;
        m_textFillStyle.FillStyle = FillStyle.Fill;
        m_textFillStyle.FontFamily = fontFamily;
        m_textFillStyle.ImageFilter = dropShadowFilter;
        
        if (m_hasStroke)
        {
            // Create Text With Stroke (For increasing legibility of text)
            m_textStrokeStyle = textStyleFactory.Invoke();
            m_textStrokeStyle.AntiAlias = true;
            m_textStrokeStyle.TextSize = fontSize;
            m_textStrokeStyle.Color = Color.Black;
            m_textStrokeStyle.FontStyle = FontStyle.None;
            m_textStrokeStyle.FillStyle = FillStyle.Stroke;
            m_textStrokeStyle.StrokeWidth = strokeWidth!.Value;
            m_textStrokeStyle.FontFamily = fontFamily;
        }
    }

    protected override void RenderOverlay(IPerformanceTimerOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();

        RectangleF bounds = canvas.GetDeviceClipBounds();
        
        // Only the height sets the scale. For example, a clip height of 60 with a design height of
        // 120 gives 0.5.
        float textYNormalized = bounds.Height / m_height;

        canvas.Save();
        canvas.NormalizeBounds(bounds.Location, textYNormalized);
        
        DrawTimer(canvas, overlay);

        canvas.Restore();
    }

    private void DrawTimer(ICanvas canvas, IPerformanceTimerOverlay overlay)
    {
        string label = string.Empty;
        var currentOverlayTag = overlay.Tag;
        // There are three cases. If the tag is unchanged and has a provider, the cached provider
        // is invoked. If the tag changed, the table is looked up once and the result is cached. If
        // the tag is unchanged and has no provider, the label stays empty and the table is not
        // searched again.
        if (m_currentOverlayTag == currentOverlayTag && m_currentLabelTextProvider != null)
        {
            label = m_currentLabelTextProvider.Invoke();
        }
        else if (m_currentOverlayTag != currentOverlayTag)
        {
            m_currentLabelTextProvider = null!;
            m_currentOverlayTag = currentOverlayTag;
            if (s_labelTextProviders.TryGetValue(overlay.Tag, out var labelTextProvider))
            {
                label = labelTextProvider.Invoke();
                m_currentLabelTextProvider = labelTextProvider;
            }
        }
        
        // The X-to-X label is recognised by comparing its value with the raw resource, and the
        // resource is then used as a format string. Mph uses the unit database abbreviation in
        // upper case, and any other unit is printed as km/h.
        if (label == Resources.PerformanceTimerXtoX)
        {
            label = string.Format(CultureInfo.InvariantCulture, label, overlay.StartValue, overlay.EndValue,
                overlay.Unit == UnitTags.Mph ? m_unitsDatabaseService.GetUnitAbbreviation(overlay.Unit).ToUpperInvariant() : "km/h");
        }

        // Only bother with vertical positioning for now...
        var verticalPositionCorrection = -(m_height - s_textY) / 2 + s_textOffsetY;
        
        // Example: with a design height of 120 the correction is -(10)/2 + 7.5 = 2.5, so the
        // baseline is 107.5 minus the top padding. The stroke is drawn first so the fill covers
        // it.
        if(m_hasStroke)
            canvas.DrawText(label, m_startTextPadding, s_textY - verticalPositionCorrection - m_topTextPadding, m_textStrokeStyle!);
        canvas.ClipAndDrawText(label, m_startTextPadding, s_textY- verticalPositionCorrection - m_topTextPadding, m_textFillStyle);

        // Shows "0.00" when there is no current run or the run has no duration yet.
        string value = overlay.CurrentDragRun?.Duration is { } duration
            ? FormattedDurationHelper.FormatTimeAccordingToDuration(duration)
            : s_defaultValue;

        var timeTextWidth = RendererHelper.MeasureTextWidth(value, m_textFillStyle);
        var maxX = canvas.GetLocalClipBounds().Right;

        if(m_hasStroke)
            canvas.DrawText(value, (float)(maxX - (timeTextWidth + m_startTextPadding)), s_textY - verticalPositionCorrection - m_topTextPadding, m_textStrokeStyle!);
        // Right-aligns the value: its x is the right edge of the scaled local clip, minus the text
        // width, minus the same padding the label uses on the left.
        canvas.ClipAndDrawText(value, (float)(maxX - (timeTextWidth + m_startTextPadding)), s_textY - verticalPositionCorrection - m_topTextPadding, m_textFillStyle);
    }
}
