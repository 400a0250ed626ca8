/*
 * Draws a clamped distance with a unit abbreviation as outlined text, scaled to fit the canvas
 * clip. The constructor configures a fill style in the caller's color and a black stroke style
 * with a drop shadow. It measures a sample string to get the reference width and height. Each
 * render scales by those measures and formats the distance to five integer digits and one decimal.
 * The unit abbreviation is looked up from the units service only when the unit changes.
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

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.Odometer
{
    public class OdometerOverlayRendererBase : OverlayRendererBase<IOdometerOverlay>
    {
        private readonly ITextStyle m_textFillStyle;
        private readonly ITextStyle m_textStrokeStyle;
        private readonly float m_maxWidth;
        private readonly float m_maxHeight;

        /// <summary>
        /// Cache of the last abbreviation. It starts empty, which forces a lookup on the first draw
        /// even when the unit matches the default in m_lastUsedUnit.
        /// </summary>
        private string m_unitsText = string.Empty;
        private UnitTag m_lastUsedUnit = UnitTags.LengthSI;

        private const string s_fontFamily = "gm_font_family_regular";
        /// <summary>
        /// Sample string measured for the reference size. It has the same digit layout as the
        /// formatted distance.
        /// </summary>
        private const string s_widestOdometerText = "22222.2km";
        private const int s_textSize = 19;
        private const int s_bottomTextPadding = 2;
        /// <summary>
        /// Displayed range. Values below 0 show 0, and values above 99999.9 show 99999.9, so the
        /// text never needs more than five integer digits.
        /// </summary>
        private const double s_minDisplayedValue = 0.0;
        private const double s_maxDisplayedValue = 99999.9;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;

        private const float s_dropShadowDX = 0.0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;
        private const float s_strokeWidth = 1.25f;
        private const int s_heightPadding = 1;

        public OdometerOverlayRendererBase(Color textColor, Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService, IImageFilterFactory imageFilterFactory)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
            // The factory is called twice, giving one style for the fill pass and one for the
            // outline pass.
            m_textFillStyle = textStyleFactory.ThrowIfNull(nameof(textStyleFactory))();
            m_textStrokeStyle = textStyleFactory.ThrowIfNull(nameof(textStyleFactory))();
            IImageFilter imageFilter = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory))
                .CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

            m_textFillStyle.Color = textColor;
            m_textFillStyle.AntiAlias = true;
            m_textFillStyle.TextSize = s_textSize;
            m_textFillStyle.FontStyle = FontStyle.None;
            m_textFillStyle.FillStyle = FillStyle.Fill;
            m_textFillStyle.FontFamily = s_fontFamily;

            m_textStrokeStyle.Color = Color.Black;
            m_textStrokeStyle.AntiAlias = true;
            m_textStrokeStyle.TextSize = s_textSize;
            m_textStrokeStyle.FontStyle = FontStyle.None;
            m_textStrokeStyle.FillStyle = FillStyle.Stroke;
            m_textStrokeStyle.FontFamily = s_fontFamily;
            m_textStrokeStyle.StrokeWidth = s_strokeWidth;
            m_textStrokeStyle.ImageFilter = imageFilter;

            (float maxWidth, float maxHeight) = s_widestOdometerText.MeasureText(m_textFillStyle);
            m_maxWidth = maxWidth;
            // Height includes the bottom padding, so the baseline at m_maxHeight - 2 sits at the
            // measured text height.
            m_maxHeight = maxHeight + s_bottomTextPadding;
        }

        protected override void RenderOverlay(IOdometerOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));
            var clipBounds = canvas.GetDeviceClipBounds();
            // One extra unit of height headroom is added. For a 100-unit measured height, the 2
            // padding units give 102, so the vertical ratio is clip height / 103.
            float scale = MathF.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / (m_maxHeight + s_heightPadding));

            canvas.Save();
            canvas.NormalizeBounds(clipBounds.Location, scale);
            Draw(canvas, overlay);
            canvas.Restore();
        }

        private void Draw(ICanvas canvas, IOdometerOverlay overlay)
        {
            // NaN would survive Math.Clamp, so it is mapped to 0 first. For example, 123456.7
            // becomes 99999.9, and -3.0 becomes 0.0.
            double distance = double.IsNaN(overlay.Distance) ? s_minDisplayedValue : Math.Clamp(overlay.Distance, s_minDisplayedValue, s_maxDisplayedValue);

            // Refreshes the cached abbreviation when the overlay's unit differs from the last one,
            // or when the cache is empty.
            if (m_lastUsedUnit != overlay.Unit || string.IsNullOrEmpty(m_unitsText))
            {
                m_unitsText = m_unitsDatabaseService.GetUnitAbbreviation(overlay.Unit);
                m_lastUsedUnit = overlay.Unit;
            }

            // Invariant culture keeps the decimal point fixed. A distance of 42.37 formats as
            // "00042.4", and the unit abbreviation is appended directly.
            string text = string.Format(CultureInfo.InvariantCulture, "{0:00000.0}", distance) + m_unitsText;

            // Outline pass first, then fill at the same baseline, so the fill covers the inner
            // half of the stroke.
            canvas.ClipAndDrawText(text, 0, m_maxHeight - s_bottomTextPadding, m_textStrokeStyle);
            canvas.DrawText(text, 0, m_maxHeight - s_bottomTextPadding, m_textFillStyle);
        }
    }
}
