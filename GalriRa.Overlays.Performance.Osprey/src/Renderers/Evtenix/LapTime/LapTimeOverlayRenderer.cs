/*
 * Draws the current lap time as white text with a black outline, scaled to fit the canvas. The
 * constructor builds a fill style and a stroke style from the injected factory. The stroke style
 * carries a one-unit downward drop shadow. The constructor then measures the formatted widest time
 * with the stroke style to fix the layout width once. Each render scales that width and a 21-unit
 * height into the clip bounds, then draws the outline pass followed by the fill pass at the same
 * baseline.
 */
using System;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Qualefen.Extensions;
using FontStyle = GalriRa.Drawing.FontStyle;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.LapTime
{
  public class LapTimeOverlayRenderer : OverlayRendererBase<ILapTimeOverlay>
  {
    private static readonly Color s_textColor = Color.White;
    /// <summary>
    /// 59 minutes, 59 seconds and 999 ms; only its formatted width is used, to size the layout.
    /// </summary>
    private static readonly TimeSpan s_widestTime = new(0, 0, 59, 59, 999);

    private const int s_height = 21;
    private const float s_textSize = 24.0F;

    private const int s_bottomTextPadding = 2;
    private const string s_fontFamily = "gm_font_family_meltadex_zerv_light";
    /// <summary>
    /// Layout width in design units, taken from the widest time measured with the stroke style; it
    /// stays fixed, so the text size does not change as digits change.
    /// </summary>
    private readonly float m_maxWidth;
    private readonly ITextStyle m_timeTextFillStyle;
    private readonly ITextStyle m_timeTextStrokeStyle;

    private const float s_dropShadowDX = 0.0F;
    private const float s_dropShadowDY = 1.0F;
    private const float s_dropShadowSigmaX = 0.0F;
    private const float s_dropShadowSigmaY = 0.0F;

    private const float s_strokeWidth = 1.25F;

    public LapTimeOverlayRenderer(Func<ITextStyle> textStyleFactory, IImageFilterFactory imageFilterFactory)
    {
      textStyleFactory.ThrowIfNull(nameof(textStyleFactory));
      // CreateText is static and needs no style, so it can run before the styles exist.
      var widestText = CreateText(s_widestTime);
      var dropShadow = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

      // m_timeTextFillStyle
      m_timeTextFillStyle = textStyleFactory.Invoke();
      m_timeTextFillStyle.Color = s_textColor;
      m_timeTextFillStyle.AntiAlias = true;
      m_timeTextFillStyle.TextSize = s_textSize;
      m_timeTextFillStyle.FontStyle = FontStyle.None;
      m_timeTextFillStyle.FillStyle = FillStyle.Fill;
      m_timeTextFillStyle.FontFamily = s_fontFamily;

      // m_timeTextStrokeStyle
      m_timeTextStrokeStyle = textStyleFactory.Invoke();
      m_timeTextStrokeStyle.Color = Color.Black;
      m_timeTextStrokeStyle.AntiAlias = true;
      m_timeTextStrokeStyle.TextSize = s_textSize;
      m_timeTextStrokeStyle.FontStyle = FontStyle.None;
      m_timeTextStrokeStyle.FillStyle = FillStyle.Stroke;
      m_timeTextStrokeStyle.StrokeWidth = s_strokeWidth;
      m_timeTextStrokeStyle.ImageFilter = dropShadow;
      m_timeTextStrokeStyle.FontFamily = s_fontFamily;

      // Measured only after every stroke style property is set, because text size and font family
      // affect the width.
      m_maxWidth = RendererHelper.MeasureTextWidth(widestText, m_timeTextStrokeStyle);
    }

    #region OverlayRendererBase

    protected override void RenderOverlay(ILapTimeOverlay overlay, ICanvas canvas)
    {
      overlay.ThrowIfNull(nameof(overlay));
      canvas.ThrowIfNull(nameof(canvas));

      var renderBounds = canvas.GetDeviceClipBounds();
      // If m_maxWidth were 120 and the bounds 240 by 63, the scale would be min(2, 3) = 2.
      var renderScale = Math.Min(renderBounds.Width / m_maxWidth, renderBounds.Height / (float)s_height);

      canvas.Save();
      // From here on, drawing uses design coordinates, with the bounds origin and scale handed to
      // NormalizeBounds.
      canvas.NormalizeBounds(renderBounds.Location, renderScale);
      Draw(canvas, overlay.LapTime, overlay.PreviousLapTime);
      canvas.Restore();
    }

    #endregion

    private void Draw(ICanvas canvas, TimeSpan? lapTime, TimeSpan? previousLapTime)
    {
      // No lap time means nothing is drawn.
      if (!lapTime.HasValue)
        return;

      var timeToDraw = lapTime.Value;
      // During the first 2 seconds of a lap the previous lap stays on screen. For example, 1.4 s
      // with a previous lap of 1:32.5 shows 1:32.5. With no previous lap, the 1.4 s is shown.
      if (lapTime.Value.TotalSeconds < 2 && previousLapTime.HasValue)
        timeToDraw = previousLapTime.Value;

      var timeText = CreateText(timeToDraw);
      // Baseline is 21 - 2 = 19. The outline is drawn first, so the fill drawn over it covers its
      // inner half.
      RendererHelper.ClipAndDrawText(canvas, timeText, 0, s_height - s_bottomTextPadding, m_timeTextStrokeStyle);
      canvas.DrawText(timeText, 0, s_height - s_bottomTextPadding, m_timeTextFillStyle);
    }

    #region CreateText Methods

    /// <summary>
    /// Format string comes from resources and is applied with the current culture.
    /// </summary>
    private static string CreateText(TimeSpan value) => value.ToString(Resources.LapTimeOverlayRenderer_TimeTextFormat, CultureInfo.CurrentCulture);

    #endregion
  }
}
