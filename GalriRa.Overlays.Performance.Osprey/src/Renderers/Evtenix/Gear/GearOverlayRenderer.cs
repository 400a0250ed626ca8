/*
 * Draws the current gear as a centred white number with a black, drop-shadowed outline, scaled to
 * fit the canvas. The constructor builds both text styles and measures "10", the widest gear
 * label, once. RenderOverlay uses that width and a 49-unit height to choose a uniform scale.
 * DrawGear then centres the clamped gear text horizontally at the stored baseline.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Gear;

public class GearOverlayRenderer
    : OverlayRendererBase<IGearOverlay>
{
    private const string s_fontFamily = "gm_font_family_chevy_zerv_regular";

    /// <summary>
    /// Measuring the widest label means any gear from 0 to 10 fits in the width reserved when the
    /// scale is chosen.
    /// </summary>
    private const string s_widestGear = "10";
    private readonly float m_maxWidth;
    private readonly float m_textY;

    internal ITextStyle m_gearTextFillStyle;
    internal ITextStyle m_gearTextStrokeStyle;

    private const int s_height = 49;
    private const int s_lowestGear = 0;
    private const int s_highestGear = 10;
    private const int s_textSize = 64;
    private const float s_dropShadowDX = 0f;
    private const float s_dropShadowDY = 1.5f;
    private const float s_dropShadowSigmaX = 0f;
    private const float s_dropShadowSigmaY = 0f;
    private const float s_strokeWidth = 1.5f;

    public GearOverlayRenderer(
        IFontRegistrar fontRegistrar,
        IImageFilterFactory imageFilterFactory)
    {
        fontRegistrar.ThrowIfNull(nameof(fontRegistrar));

        var dropShadow = imageFilterFactory
            .ThrowIfNull(nameof(imageFilterFactory))
            .CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

        m_gearTextFillStyle = new TextStyle(fontRegistrar)
        {
            FontStyle = FontStyle.None,
            FontFamily = s_fontFamily,
            FillStyle = FillStyle.Fill,
            Color = Color.White,
            TextSize = s_textSize
        };
        m_gearTextStrokeStyle = new TextStyle(fontRegistrar)
        {
            FontStyle = FontStyle.None,
            FontFamily = s_fontFamily,
            FillStyle = FillStyle.Stroke,
            StrokeWidth = s_strokeWidth,
            Color = Color.Black,
            TextSize = s_textSize,
            ImageFilter = dropShadow
        };

        (m_maxWidth, m_textY) = RendererHelper.MeasureText(s_widestGear, m_gearTextFillStyle);
    }

    protected override void RenderOverlay(IGearOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        RectangleF bounds = canvas.GetDeviceClipBounds();
        // The scale comes from the tighter side. For example, a 200 x 98 clip with m_maxWidth of
        // 80 gives min(2.5, 2) = 2, so the height limits it.
        var normalizedFactor = Math.Min(bounds.Width / m_maxWidth, bounds.Height / s_height);

        canvas.Save();
        canvas.NormalizeBounds(bounds.Location, normalizedFactor);
        // Clamping maps out-of-range gears to the ends: -1 draws "0" and 12 draws "10", so the
        // text never exceeds the measured widest label.
        DrawGear(canvas, Math.Clamp(overlay.Gear, s_lowestGear, s_highestGear));
        canvas.Restore();
    }

    private void DrawGear(ICanvas canvas, int gear)
    {
        var bounds = canvas.GetLocalClipBounds();

        // The invariant culture keeps the digits the same whatever the current culture is.
        var gearText = Convert.ToString(gear, System.Globalization.CultureInfo.InvariantCulture);
        var gearWidth = RendererHelper.MeasureTextWidth(gearText, m_gearTextFillStyle);
        var gearX = bounds.Width / 2 - gearWidth / 2;

        // The stroke goes first, so the white fill covers its inner half and leaves a black
        // outline and shadow around the glyphs.
        canvas.DrawText(gearText, gearX, m_textY, m_gearTextStrokeStyle);
        canvas.DrawText(gearText, gearX, m_textY, m_gearTextFillStyle);
    }
}
