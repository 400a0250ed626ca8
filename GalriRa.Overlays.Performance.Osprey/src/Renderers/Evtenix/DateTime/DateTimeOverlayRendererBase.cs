/*
 * Draws a two-line date and time overlay, with the date on top and the time below. Each line is a
 * black stroked outline with a drop shadow, under a fill in the configured colour. The constructor
 * builds both text styles and measures sample texts once, which fixes the design width and the
 * first line's baseline. RenderOverlay then scales that design box to fit the canvas clip bounds.
 * Draw formats the overlay's DateTime with the stored culture and paints the two lines.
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

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DateTime
{
    public class DateTimeOverlayRendererBase : OverlayRendererBase<IDateTimeOverlay>
    {
        /// <summary>
        /// The two styles share font, size and anti-aliasing. The fill style takes the caller's
        /// colour; the stroke style is black, outlined at s_strokeWidth and carries the drop
        /// shadow.
        /// </summary>
        private readonly ITextStyle m_dateTimeTextFillStyle;
        private readonly ITextStyle m_dateTimeTextStrokeStyle;

        private readonly CultureInfo m_cultureInfo;

        private readonly string m_dateTextFormat;
        private readonly string m_timeTextFormat;
        private readonly string m_twelveHourTimeTextFormat;

        private const string s_fontFamily = "gm_font_family_chevy_zerv_light";

        private static readonly GregorianCalendar s_calendar = new GregorianCalendar();
        /// <summary>
        /// Fixed sample values that are formatted and measured only in the constructor to size the
        /// layout; they are never drawn.
        /// </summary>
        private static readonly System.DateTime s_widestDateTime = new System.DateTime(2022, 02, 22, 22, 22, 22, s_calendar);
        private static readonly System.DateTime s_widestTimeAM = new System.DateTime(2022, 02, 22, 02, 22, 22, s_calendar);
        private static readonly System.DateTime s_widestTimePM = new System.DateTime(2022, 02, 22, 12, 22, 22, s_calendar);

        /// <summary>
        /// Largest measured sample width in design units, used as the horizontal divisor in
        /// RenderOverlay.
        /// </summary>
        private readonly float m_maxWidth;
        /// <summary>
        /// Baseline of the date line, taken from the measured height of the date sample.
        /// </summary>
        private readonly float m_textY;

        /// <summary>
        /// Design height of both lines together; the time baseline sits at s_height -
        /// s_bottomTextPadding, which is 42.
        /// </summary>
        private const int s_height = 44;
        private const int s_textSize = 19;

        private const int s_bottomTextPadding = 2;

        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1f;
        private const float s_dropShadowSigmaX = 0f;
        private const float s_dropShadowSigmaY = 0f;

        private const float s_strokeWidth = 1.25f;

        public DateTimeOverlayRendererBase(
            Color textColor,
            string dateTextFormat,
            string timeTextFormat,
            string twelveHourTimeTextFormat,
            CultureInfo cultureInfo,
            Func<ITextStyle> textStyleFactory,
            IImageFilterFactory imageFilterFactory)
        {
            // Only validated here, not stored: it is called twice below to get two separate style
            // instances.
            textStyleFactory.ThrowIfNull(nameof(textStyleFactory));
            m_cultureInfo = cultureInfo.ThrowIfNull(nameof(cultureInfo));
            m_dateTextFormat = dateTextFormat.ThrowIfNull(nameof(dateTextFormat));
            m_timeTextFormat = timeTextFormat.ThrowIfNull(nameof(timeTextFormat));
            m_twelveHourTimeTextFormat = twelveHourTimeTextFormat.ThrowIfNull(nameof(twelveHourTimeTextFormat));
            // The shadow goes only on the stroke style, so it is drawn once per line, behind the
            // fill.
            var imageFilter =
                imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX,
                    s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);

            m_dateTimeTextFillStyle = textStyleFactory();
            m_dateTimeTextFillStyle.Color = textColor;
            m_dateTimeTextFillStyle.AntiAlias = true;
            m_dateTimeTextFillStyle.TextSize = s_textSize;
            m_dateTimeTextFillStyle.FontStyle = FontStyle.None;
            m_dateTimeTextFillStyle.FillStyle = FillStyle.Fill;
            m_dateTimeTextFillStyle.FontFamily = s_fontFamily;

            m_dateTimeTextStrokeStyle = textStyleFactory();
            m_dateTimeTextStrokeStyle.Color = Color.Black;
            m_dateTimeTextStrokeStyle.AntiAlias = true;
            m_dateTimeTextStrokeStyle.TextSize = s_textSize;
            m_dateTimeTextStrokeStyle.FontStyle = FontStyle.None;
            m_dateTimeTextStrokeStyle.FillStyle = FillStyle.Stroke;
            m_dateTimeTextStrokeStyle.StrokeWidth = s_strokeWidth;
            m_dateTimeTextStrokeStyle.FontFamily = s_fontFamily;
            m_dateTimeTextStrokeStyle.ImageFilter = imageFilter;

            // CreateDateText and CreateTimeText read the format and culture fields, so these calls
            // must stay after those assignments. Widths are measured with the stroke style, and
            // both time samples use the twelve-hour format. m_maxWidth is the largest of the three
            // widths, and the date's measured height becomes m_textY.
            var widestDateText = CreateDateText(s_widestDateTime);
            var widestTimeText1 = CreateTimeText(s_widestTimeAM, true);
            var widestTimeText2 = CreateTimeText(s_widestTimePM, true);
            var (dateWidth, dateHeight) = RendererHelper.MeasureText(widestDateText, m_dateTimeTextStrokeStyle);
            var time1Width = RendererHelper.MeasureTextWidth(widestTimeText1, m_dateTimeTextStrokeStyle);
            var time2Width = RendererHelper.MeasureTextWidth(widestTimeText2, m_dateTimeTextStrokeStyle);

            m_maxWidth = Math.Max(dateWidth, Math.Max(time1Width, time2Width));
            m_textY = dateHeight;
        }

        protected override void RenderOverlay(IDateTimeOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = (RectangleF) canvas.GetDeviceClipBounds();

            // Uniform scale that fits the design box in the clip without distortion. For a 150 by
            // 88 clip and an m_maxWidth of 100, min(1.5, 2) gives 1.5, so width is the limit.
            var normalizedScale = Math.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / s_height);

            // Save and Restore bracket the normalization so the canvas returns to its prior state
            // for whatever draws next.
            canvas.Save();

            canvas.NormalizeBounds(clipBounds.Location, normalizedScale);

            Draw(canvas, overlay.DateTime, overlay.TwelveHourClock);

            canvas.Restore();
        }

        private void Draw(ICanvas canvas, System.DateTime date, bool twelveHourClock)
        {
            var dateText = CreateDateText(date);
            // Only the time text is upper-cased, using the stored culture's casing rules.
            var timeText = CreateTimeText(date, twelveHourClock).ToUpper(m_cultureInfo);

            // Stroke first, then fill at the same position, so the fill is painted over the
            // shadowed outline.
            RendererHelper.ClipAndDrawText(canvas, dateText, 0f, m_textY, m_dateTimeTextStrokeStyle);
            canvas.DrawText(dateText, 0f, m_textY, m_dateTimeTextFillStyle);

            // The time baseline is fixed from the bottom of the design box, independent of the
            // measured date height.
            RendererHelper.ClipAndDrawText(canvas, timeText, 0f, s_height - s_bottomTextPadding,
                m_dateTimeTextStrokeStyle);
            canvas.DrawText(timeText, 0f, s_height - s_bottomTextPadding, m_dateTimeTextFillStyle);
        }

        private string CreateDateText(System.DateTime value)
        {
            // Both helpers format with the stored culture rather than the thread's culture at call
            // time.
            return value.ToString(m_dateTextFormat, m_cultureInfo);
        }

        private string CreateTimeText(System.DateTime value, bool twelveHourClock)
        {
            return value.ToString(twelveHourClock ? m_twelveHourTimeTextFormat : m_timeTextFormat, m_cultureInfo);
        }
    }
}
