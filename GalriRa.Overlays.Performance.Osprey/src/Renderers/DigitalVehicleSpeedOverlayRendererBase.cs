/*
 * Draws a digital vehicle speed readout with the unit abbreviation on a second line below it,
 * either centered or right-aligned. The constructor builds fill and outline styles for the speed
 * and the unit text, puts the drop shadow on the outlines only, and measures the widest speed text
 * and a reference digit height once. Each render computes a scale from those fixed measurements
 * and clamps and truncates the speed. It refreshes the uppercased unit abbreviation when the unit
 * changes and draws each line as an outline with the fill over it. The vertical layout stays
 * inside an 83-unit design height.
 */
using System;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public abstract class DigitalVehicleSpeedOverlayRendererBase : OverlayRendererBase<IVehicleSpeedOverlay>
{
    /// <summary>
    /// RenderOverlay tests only for Right, so any other value takes the centered branch.
    /// </summary>
    protected enum Alignment
    {
        Center,
        Right
    }

    private readonly Alignment m_alignment;
    private readonly IUnitsDatabaseService m_unitsDatabaseService;

    private readonly TextStyle m_speedTextFillStyle;
    private readonly TextStyle m_speedTextStrokeStyle;

    private readonly TextStyle m_unitsTextFillStyle;
    private readonly TextStyle m_unitsTextStrokeStyle;

    /// <summary>
    /// Width of "999", the widest speed text allowed, which sets the horizontal scale so that the
    /// layout does not shift as the digits change.
    /// </summary>
    private readonly float m_maxMPHWidth;

    // Enforces a set height for all gauges.
    private const int s_height = 83;

    private const double s_maxSpeed = 999;
    private const double s_minSpeed = 0;
    /// <summary>
    /// A single digit measured for height, which gives the speed line a fixed top offset whatever
    /// digits are shown.
    /// </summary>
    private const string s_maxHeightSpeedText = "0";

    /// <summary>
    /// Added to the top padding to place the speed baseline, and again to place the units baseline
    /// below it.
    /// </summary>
    private readonly float m_maxSpeedHeight;

    // Padding at the top of the speed text.
    private const int s_speedTextTopPadding = 5;

    // Padding at the top of the units text.
    private const int s_unitsTextTopPadding = 10;

    // Padding on the right.
    private const int s_rightPadding = 9;

    // Horizontal padding for each speed reading.
    private const int s_widthPadding = 4;

    /// <summary>
    /// Cached uppercase abbreviation. It starts empty, which forces a lookup on the first render.
    /// </summary>
    private string m_unitsText = string.Empty;
    private UnitTag m_lastUsedUnit = UnitTags.VelocitySI;

    protected DigitalVehicleSpeedOverlayRendererBase(
        string valueFontFamily,
        string unitsFontFamily,
        int speedTextSize,
        int unitTextSize,
        float strokeWidth,
        float dropShadowDX,
        float dropShadowDY,
        float dropShadowSigmaX,
        float dropShadowSigmaY,
        IUnitsDatabaseService unitsDatabaseService,
        IFontRegistrar fontRegistrar,
        Alignment alignment,
        IImageFilterFactory imageFilterFactory)
    {
        valueFontFamily.ThrowIfNullOrWhiteSpace(nameof(valueFontFamily));
        unitsFontFamily.ThrowIfNullOrWhiteSpace(nameof(unitsFontFamily));

        m_alignment = alignment.ThrowIfNull(nameof(alignment));
        m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
        imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory));

        // One shadow filter is shared by both outline styles, while the fill styles have none, so
        // the shadow comes from the outline layer.
        var dropShadowFilter = imageFilterFactory.CreateDropShadow(dropShadowDX, dropShadowDY, dropShadowSigmaX,
            dropShadowSigmaY, Color.Black);

        m_speedTextFillStyle = new TextStyle(fontRegistrar)
        {
            FontFamily = valueFontFamily,
            FontStyle = FontStyle.None,
            FillStyle = FillStyle.Fill,
            Color = Color.White,
            TextSize = speedTextSize
        };

        m_speedTextStrokeStyle = new TextStyle(fontRegistrar)
        {
            FontFamily = valueFontFamily,
            FontStyle = FontStyle.None,
            FillStyle = FillStyle.Stroke,
            StrokeWidth = strokeWidth,
            Color = Color.Black,
            TextSize = speedTextSize,
            ImageFilter = dropShadowFilter
        };

        m_unitsTextFillStyle = new TextStyle(fontRegistrar)
        {
            FontFamily = unitsFontFamily,
            FontStyle = FontStyle.None,
            FillStyle = FillStyle.Fill,
            Color = Color.White,
            TextSize = unitTextSize,
        };

        m_unitsTextStrokeStyle = new TextStyle(fontRegistrar)
        {
            FontFamily = unitsFontFamily,
            FontStyle = FontStyle.None,
            FillStyle = FillStyle.Stroke,
            StrokeWidth = strokeWidth,
            Color = Color.Black,
            TextSize = unitTextSize,
            ImageFilter = dropShadowFilter
        };

        // Formatting the 999 constant gives "999", which is measured with the speed fill style.
        m_maxMPHWidth = RendererHelper.MeasureTextWidth(string.Format("{0}", s_maxSpeed), m_speedTextFillStyle);
        m_maxSpeedHeight = RendererHelper.MeasureTextHeight(s_maxHeightSpeedText, m_speedTextFillStyle);
    }

    protected override void RenderOverlay(IVehicleSpeedOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        var clipBounds = canvas.GetDeviceClipBounds();
        // Example: a 160×166 clip with a speed width of 36 gives min(160/(36+4), 166/83) = min(4,
        // 2) = 2, so the design height limits the scale.
        var clippedScalingFactor = Math.Min(clipBounds.Width / (m_maxMPHWidth + s_widthPadding), clipBounds.Height / (float)s_height);

        canvas.Save();
        canvas.NormalizeBounds(clipBounds.Location, clippedScalingFactor);

        // NaN shows as 0, and other values are clamped to 0..999, so -3 becomes 0 and 1200 becomes
        // 999.
        var speed = double.IsNaN(overlay.Speed) ? s_minSpeed : Math.Clamp(overlay.Speed, s_minSpeed, s_maxSpeed);

        // The int cast truncates, so 54.9 is shown as "54".
        var speedText = $"{((int)speed)}";

        if (m_lastUsedUnit != overlay.Unit || string.IsNullOrEmpty(m_unitsText))
        {
            // The abbreviation is uppercased in the current culture before it is cached, so later
            // renders reuse the uppercased form.
            m_unitsText = m_unitsDatabaseService.GetUnitAbbreviation(overlay.Unit).ToUpper(CultureInfo.CurrentCulture);
            m_lastUsedUnit = overlay.Unit;
        }
        
        // We're going to calculate the speed text and units text up here to avoid having to measure later on twice.
        var speedMeasurement = RendererHelper.MeasureTextWidth(speedText, m_speedTextFillStyle);
        // Both the width and the height of the units text are needed: the width for horizontal
        // placement and the height to push the units baseline below the speed.
        var unitsMeasurement = RendererHelper.MeasureText(m_unitsText, m_unitsTextFillStyle);

        // Right alignment.
        if (m_alignment == Alignment.Right)
        {
            // X is the local width less the text width and the 9-unit right padding. Example: a
            // clip width of 200 at a factor of 2 gives 100 local units, so a 30-wide speed text
            // starts at 100 − 39 = 61. The outline goes through ClipAndDrawText first and the fill
            // is drawn over it at the same point.
            RendererHelper.ClipAndDrawText(canvas,  speedText,  clipBounds.Width / clippedScalingFactor - (speedMeasurement + s_rightPadding), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + m_maxSpeedHeight,  m_speedTextStrokeStyle);
            canvas.DrawText($"{speedText}",  clipBounds.Width / clippedScalingFactor - (speedMeasurement + s_rightPadding), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + m_maxSpeedHeight,  m_speedTextFillStyle);
            
            // The units baseline sits 10 units below the speed baseline plus the units height.
            // Example: with a top of 0, a speed height of 40 and a units height of 12, it lands at
            // 5 + 10 + 40 + 12 = 67.
            RendererHelper.ClipAndDrawText(canvas,  m_unitsText,  clipBounds.Width / clippedScalingFactor - (unitsMeasurement.Width + s_rightPadding), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + s_unitsTextTopPadding + m_maxSpeedHeight + unitsMeasurement.Height,  m_unitsTextStrokeStyle);
            canvas.DrawText($"{m_unitsText}",  clipBounds.Width / clippedScalingFactor - (unitsMeasurement.Width + s_rightPadding), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + s_unitsTextTopPadding + m_maxSpeedHeight + unitsMeasurement.Height,  m_unitsTextFillStyle);
        }
        else // Center alignment.
        {
            // X is half the local width less half the text width. Example: 100 local units and a
            // 30-wide text give 50 − 15 = 35.
            RendererHelper.ClipAndDrawText(canvas,  speedText,  (clipBounds.Width / clippedScalingFactor / 2) - (speedMeasurement / 2), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + m_maxSpeedHeight,  m_speedTextStrokeStyle);
            canvas.DrawText($"{speedText}",  (clipBounds.Width / clippedScalingFactor / 2) - (speedMeasurement / 2), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + m_maxSpeedHeight,  m_speedTextFillStyle);
            
            // Uses the same vertical formula as the right-aligned branch, so only the x position
            // depends on the alignment.
            RendererHelper.ClipAndDrawText(canvas,  m_unitsText,  (clipBounds.Width / clippedScalingFactor / 2) - (unitsMeasurement.Width / 2), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + s_unitsTextTopPadding + m_maxSpeedHeight + unitsMeasurement.Height,  m_unitsTextStrokeStyle);
            canvas.DrawText($"{m_unitsText}",  (clipBounds.Width / clippedScalingFactor / 2) - (unitsMeasurement.Width / 2), clipBounds.Top / clippedScalingFactor + s_speedTextTopPadding + s_unitsTextTopPadding + m_maxSpeedHeight + unitsMeasurement.Height,  m_unitsTextFillStyle);
        }
        
        // Undoes the scaling set up before drawing, matching the earlier Save.
        canvas.Restore();
    }
}
