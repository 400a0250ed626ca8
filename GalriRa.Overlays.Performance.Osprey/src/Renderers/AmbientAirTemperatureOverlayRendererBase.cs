/*
 * Draws one ambient air temperature reading with its unit, scaled to fit the canvas clip area. The
 * constructor builds a fill text style, and an outline style only when a positive stroke width is
 * given. It then measures the widest text the renderer can produce, so the scale stays fixed from
 * frame to frame whatever the current value is. Each render scales the canvas, refreshes the
 * cached unit abbreviation when the overlay's unit changes, and draws the outline before the fill.
 * CreateText formats both the measured sample and the live value, so the two share one shape.
 */
using System;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

/// <summary>
/// AmbientAirTemperatureOverlayRendererBase provides a base implementation for rendering ambient air temperature
/// overlays with customizable text styles, unit handling, and clipping logic.
/// </summary>
public abstract class AmbientAirTemperatureOverlayRendererBase : OverlayRendererBase<IAmbientAirTemperatureOverlay>
{
    /// <summary>
    /// Extra vertical room added to the design height when the scale factor is computed.
    /// </summary>
    private const int s_heightPadding = 2;
    private const string s_defaultTemperature = "--";
    private const int s_minimumTemperature = -999;
    private const int s_maximumTemperature = 999;
    /// <summary>
    /// Serves as the sample value for width measurement and as the lower clamp bound in CreateText,
    /// so the smallest allowed value and the measured widest text stay the same.
    /// </summary>
    private const double s_widestTemp = s_minimumTemperature;
    private const string s_widestUnit = "°C";

    private static readonly Color s_textColor = Color.White;

    private readonly float m_maxWidth;

    private readonly ITextStyle m_timeTextFillStyle;
    private readonly ITextStyle m_timeTextStrokeStyle;

    private readonly IUnitsDatabaseService m_unitsDatabaseService;
    private readonly float m_height;
    private readonly float m_bottomTextPadding;
    private readonly float m_startTextPadding;
    private readonly bool m_hasStroke;

    /// <summary>
    /// Starts with an empty abbreviation, which forces a lookup on the first render whatever unit
    /// the overlay reports.
    /// </summary>
    private UnitTag m_lastUsedUnit = UnitTags.TemperatureSI;
    private string m_unitsText = string.Empty;

    protected AmbientAirTemperatureOverlayRendererBase(Func<ITextStyle> textStyleFactory,
        IUnitsDatabaseService unitsDatabaseService,
        string fontFamily,
        float fontSize,
        float height,
        float bottomTextPadding = 0,
        IImageFilter? dropShadowFilter = null,
        float paddingStart = 0,
        float? strokeWidth = null)
    {
        ThrowHelper.ThrowIfNull(textStyleFactory, nameof(textStyleFactory));
        m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        m_height = height;
        m_bottomTextPadding = bottomTextPadding;
        m_startTextPadding = paddingStart;
        // This is a lifted comparison, so a null strokeWidth compares false. In that case no
        // outline style is created and the stroke field stays unassigned, and RenderOverlay checks
        // this flag before it uses that field.
        m_hasStroke = strokeWidth > 0;

        // The text is built here but measured only at the end of the constructor, once the fill
        // style has its font and size.
        var widestTextThatCanBeRendered = CreateText(s_widestTemp, s_widestUnit);

        m_timeTextFillStyle = textStyleFactory.Invoke();
        m_timeTextFillStyle.Color = s_textColor;
        m_timeTextFillStyle.AntiAlias = true;
        m_timeTextFillStyle.TextSize = fontSize;
        m_timeTextFillStyle.FontStyle = FontStyle.None;
        m_timeTextFillStyle.FillStyle = FillStyle.Fill;
        m_timeTextFillStyle.FontFamily = fontFamily;
        m_timeTextFillStyle.ImageFilter = dropShadowFilter;

        if (m_hasStroke)
        {
            m_timeTextStrokeStyle = textStyleFactory.Invoke();
            m_timeTextStrokeStyle.AntiAlias = true;
            m_timeTextStrokeStyle.TextSize = fontSize;
            m_timeTextStrokeStyle.Color = Color.Black;
            m_timeTextStrokeStyle.FontStyle = FontStyle.None;
            m_timeTextStrokeStyle.FillStyle = FillStyle.Stroke;
            m_timeTextStrokeStyle.StrokeWidth = (float) strokeWidth.Value;
            m_timeTextStrokeStyle.FontFamily = fontFamily;
        }

        // The width comes from the fill style alone, so the outline's stroke width adds nothing to
        // it.
        m_maxWidth = RendererHelper.MeasureTextWidth(widestTextThatCanBeRendered, m_timeTextFillStyle);
    }

    protected override void RenderOverlay(IAmbientAirTemperatureOverlay overlay, ICanvas canvas)
    {
        ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
        ThrowHelper.ThrowIfNull(canvas, nameof(canvas));
        
        var clipBounds = canvas.GetDeviceClipBounds();
        // Both axes are fitted and the smaller ratio wins. Example: a 300×40 clip with a max width
        // of 100 and a height of 18 gives min(300/100, 40/20) = 2, so height limits the scale.
        var clippedScalingFactor = Math.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / (m_height + s_heightPadding));

        // Save and Restore bracket the scaling from NormalizeBounds so it does not carry over to
        // later drawing on the same canvas.
        canvas.Save();
        canvas.NormalizeBounds(clipBounds.Location, clippedScalingFactor);
        
        // The abbreviation is fetched again when the unit changes or the cached text is empty. If
        // the service returns an empty string, the lookup repeats on every render.
        if (m_lastUsedUnit != overlay.Unit || string.IsNullOrEmpty(m_unitsText))
        {
            m_unitsText = m_unitsDatabaseService.GetUnitAbbreviation(overlay.Unit);
            m_lastUsedUnit = overlay.Unit;
        }
        
        if (m_hasStroke)
        {
            // The outline is drawn first at the same position as the fill, so the white fill is
            // painted over the black stroke.
            canvas.DrawText(CreateText(overlay.Temperature, m_unitsText), m_startTextPadding,
                m_height - m_bottomTextPadding, m_timeTextStrokeStyle);
        }
        
        RendererHelper.ClipAndDrawText(canvas, CreateText(overlay.Temperature, m_unitsText), m_startTextPadding,
            m_height - m_bottomTextPadding, m_timeTextFillStyle);
        
        canvas.Restore();
    }

    /// <summary>
    /// NaN is shown as "--". Any other value is clamped to -999..999, so 1234.5 shows as 999, and
    /// is formatted with the resource pattern in the current culture.
    /// </summary>
    private static string CreateText(double value, string unit) =>
        string.Format(CultureInfo.CurrentCulture, Resources.AmbientAirTemperatureOverlayRenderer_TemperatureTextFormat,
            double.IsNaN(value) ? s_defaultTemperature : (object) Math.Clamp(value, s_widestTemp, s_maximumTemperature), unit);
}
