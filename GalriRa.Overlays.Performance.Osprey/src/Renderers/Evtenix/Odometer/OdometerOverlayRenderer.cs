/*
 * Renders the odometer distance plus a unit abbreviation as outlined text scaled to the canvas.
 * The base class builds a fill style in a caller-given colour and a black stroke style with a drop
 * shadow. It sizes the layout by measuring a sample widest string with the stroke style and adding
 * bottom padding. Each render clamps the distance and formats it with five integer digits and one
 * decimal. It then appends a cached abbreviation, which is looked up again only when the unit
 * changes or the cache is empty.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Services;
using FontStyle = GalriRa.Drawing.FontStyle;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Odometer
{
  [ExcludeFromCodeCoverage]
  public class OdometerOverlayRenderer : OdometerOverlayRendererBase
  {
    /// <summary>
    /// Fixes the text colour to white; everything else comes from the base class.
    /// </summary>
    public OdometerOverlayRenderer( Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService, IImageFilterFactory imageFilterFactory )
      : base( Color.White, textStyleFactory, unitsDatabaseService, imageFilterFactory ) { }
  }

  public class OdometerOverlayRendererBase : OverlayRendererBase<IOdometerOverlay>
  {
    private readonly ITextStyle m_textFillStyle;
    private readonly ITextStyle m_textStrokeStyle;
    private readonly float m_maxWidth;
    private readonly float m_maxHeight;
    private readonly IUnitsDatabaseService m_unitsDatabaseService;

    /// <summary>
    /// Starts empty, so the first Draw always looks the unit up, even when the unit matches
    /// m_lastUsedUnit's starting value.
    /// </summary>
    private string m_unitsText = string.Empty;
    private UnitTag m_lastUsedUnit = UnitTags.LengthSI;

    private const string s_fontFamily = "gm_font_family_meltadex_zerv_light";
    /// <summary>
    /// Sample string whose measured size sets the layout; the digits and unit are treated as the
    /// widest expected output.
    /// </summary>
    private const string s_widestOdometerText = "22222.2km";
    private const int s_textSize = 19;
    private const int s_bottomTextPadding = 2;
    private const double s_minDisplayedValue = 0.0;
    /// <summary>
    /// Clamp range for the display; 99999.9 is the largest value that fits five integer digits and
    /// one decimal.
    /// </summary>
    private const double s_maxDisplayedValue = 99999.9;

    private const float s_dropShadowDX = 0.0F;
    private const float s_dropShadowDY = 1.0F;
    private const float s_dropShadowSigmaX = 0.0F;
    private const float s_dropShadowSigmaY = 0.0F;

    private const float s_strokeWidth = 1.25F;

    public OdometerOverlayRendererBase( Color textColor, Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService, IImageFilterFactory imageFilterFactory )
    {
      m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
      m_textFillStyle = textStyleFactory.ThrowIfNull(nameof(textStyleFactory)).Invoke();
      // Each style comes from its own factory call, so the fill and stroke settings below are set
      // on separate objects.
      m_textStrokeStyle = textStyleFactory.ThrowIfNull(nameof(textStyleFactory)).Invoke();
      var dropShadow = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

      // m_textFillStyle
      m_textFillStyle.Color = textColor;
      m_textFillStyle.AntiAlias = true;
      m_textFillStyle.TextSize = s_textSize;
      m_textFillStyle.FontStyle = FontStyle.None;
      m_textFillStyle.FillStyle = FillStyle.Fill;
      m_textFillStyle.FontFamily = s_fontFamily;

      // m_textStrokeStyle
      m_textStrokeStyle.Color = Color.Black;
      m_textStrokeStyle.AntiAlias = true;
      m_textStrokeStyle.TextSize = s_textSize;
      m_textStrokeStyle.FontStyle = FontStyle.None;
      m_textStrokeStyle.FillStyle = FillStyle.Stroke;
      m_textStrokeStyle.FontFamily = s_fontFamily;
      m_textStrokeStyle.StrokeWidth = s_strokeWidth;
      m_textStrokeStyle.ImageFilter = dropShadow;

      var (maxWidth, maxHeight) = RendererHelper.MeasureText(s_widestOdometerText, m_textStrokeStyle);
      m_maxWidth = maxWidth;
      // Padding is added to the measured height so that drawing at m_maxHeight - 2 places the
      // baseline at the measured text height.
      m_maxHeight = maxHeight + s_bottomTextPadding;
    }

    #region OverlayRendererBase

    protected override void RenderOverlay(IOdometerOverlay overlay, ICanvas canvas)
    {
      overlay.ThrowIfNull(nameof(overlay));
      canvas.ThrowIfNull(nameof(canvas));

      var renderBounds = canvas.GetDeviceClipBounds();
      // Uniform scale that fits the measured text box into the clip bounds without distortion.
      var renderScale = Math.Min(renderBounds.Width / m_maxWidth, renderBounds.Height / m_maxHeight);

      canvas.Save();
      canvas.NormalizeBounds(renderBounds.Location, renderScale);
      Draw(canvas, overlay);
      canvas.Restore();
    }

    #endregion

    private void Draw(ICanvas canvas, IOdometerOverlay overlay)
    {
      // NaN shows as 0, negative values as 0, and anything above the maximum, including positive
      // infinity, as 99999.9. For example, 123456 becomes 99999.9.
      var distance = double.IsNaN(overlay.Distance) ? s_minDisplayedValue : Math.Clamp(overlay.Distance, s_minDisplayedValue, s_maxDisplayedValue);
      // Re-queries the unit service only on a unit change or an empty cache, avoiding a lookup
      // every frame.
      if (m_lastUsedUnit != overlay.Unit || string.IsNullOrEmpty(m_unitsText))
      {
        m_unitsText = m_unitsDatabaseService.GetUnitAbbreviation(overlay.Unit);
        m_lastUsedUnit = overlay.Unit;
      }

      // Invariant culture always gives a dot separator. For example, 1234.56 formats as 01234.6,
      // and with a "km" abbreviation the result is 01234.6km.
      var odometerText = string.Format(CultureInfo.InvariantCulture, "{0:00000.0}", distance) + m_unitsText;

      // Outline pass first, then the fill pass at the same baseline on top of it.
      RendererHelper.ClipAndDrawText(canvas, odometerText, 0, m_maxHeight - s_bottomTextPadding, m_textStrokeStyle);
      canvas.DrawText(odometerText, 0, m_maxHeight - s_bottomTextPadding, m_textFillStyle);
    }

  }
}
