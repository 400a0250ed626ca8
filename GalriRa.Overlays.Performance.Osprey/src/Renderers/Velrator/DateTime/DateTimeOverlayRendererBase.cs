/*
 * Draws the overlay's date on one line and its time below it, each as a black, drop-shadowed
 * outline under a coloured fill. The constructor builds the two text styles and measures sample
 * strings chosen to be wide, so the layout width is fixed once. Each render then scales the canvas
 * so that this width, and the 44-unit text block plus padding, both fit inside the clip bounds;
 * the tighter of the two limits wins.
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

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.DateTime
{
    public class DateTimeOverlayRendererBase : OverlayRendererBase<IDateTimeOverlay>
    {
        public DateTimeOverlayRendererBase(Color textColor, string dateTextFormat, string timeTextFormat, string twelveHourTimeTextFormat, CultureInfo cultureInfo, Func<ITextStyle> textStyleFactory, IImageFilterFactory imageFilterFactory)
        {
            textStyleFactory.ThrowIfNull(nameof(textStyleFactory));
            m_cultureInfo = cultureInfo.ThrowIfNull(nameof(cultureInfo));
            m_dateTextFormat = dateTextFormat.ThrowIfNull(nameof(dateTextFormat));
            m_timeTextFormat = timeTextFormat.ThrowIfNull(nameof(timeTextFormat));
            m_twelveHourTimeTextFormat = twelveHourTimeTextFormat.ThrowIfNull(nameof(twelveHourTimeTextFormat));
            // The shadow is attached only to the stroke style, so it is drawn beneath the fill.
            var dropShadow = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);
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
            m_dateTimeTextStrokeStyle.ImageFilter = dropShadow;
            // Both time samples are measured with the 12-hour format, one for AM and one for PM.
            // The plain time format is never measured.
            var dateTime = CreateDateText(s_widestDateTime);
            var timeAm = CreateTimeText(s_widestTimeAM, true);
            var timePm = CreateTimeText(s_widestTimePM, true);
            (float maxWidthDate, float maxHeightDate) = RendererHelper.MeasureText(dateTime, m_dateTimeTextFillStyle);
            float maxWidthTimeAm = RendererHelper.MeasureTextWidth(timeAm, m_dateTimeTextFillStyle);
            float maxWidthTimePm = RendererHelper.MeasureTextWidth(timePm, m_dateTimeTextFillStyle);
            // The layout width is the widest of the three sample strings.
            m_maxWidth = Math.Max(maxWidthDate, Math.Max(maxWidthTimeAm, maxWidthTimePm));
            // The date's measured height becomes its baseline, so the top of the date sits at the
            // top of the area.
            m_textY = maxHeightDate;
        }

        protected override void RenderOverlay(IDateTimeOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));
            RectangleF clipBounds = canvas.GetDeviceClipBounds();
            // Worked example: with m_maxWidth 150, a 300×72 clip gives a width scale of 2 and a
            // height scale of 72 / (44 + 4) = 1.5. The smaller value, 1.5, is used.
            float scaleWidth = clipBounds.Width / m_maxWidth;
            float scaleHeight = clipBounds.Height / (s_height + s_heightPadding);
            float scale = Math.Min(scaleWidth, scaleHeight);
            canvas.Save();
            canvas.NormalizeBounds(clipBounds.Location, scale);
            Draw(canvas, overlay.DateTime, overlay.TwelveHourClock);
            canvas.Restore();
        }

        private void Draw(ICanvas canvas, System.DateTime date, bool twelveHourClock)
        {
            string dateString = CreateDateText(date);
            // Upper-cased with the renderer's culture, so AM/PM designators appear in capitals.
            string timeString = CreateTimeText(date, twelveHourClock).ToUpper(m_cultureInfo);

            // Stroke first, then fill, at the same origin, so the fill lies on top of the outline
            // and its shadow.
            RendererHelper.ClipAndDrawText(canvas, dateString, 0, m_textY, m_dateTimeTextStrokeStyle);
            canvas.DrawText(dateString, 0, m_textY, m_dateTimeTextFillStyle);

            // The time baseline sits 2 units above the bottom of the 44-unit block, at 42.
            const int timeBaseline = s_height - 2;
            RendererHelper.ClipAndDrawText(canvas, timeString, 0.0f, timeBaseline, m_dateTimeTextStrokeStyle);
            canvas.DrawText(timeString, 0.0f, timeBaseline, m_dateTimeTextFillStyle);
        }

        private string CreateDateText(System.DateTime value)
        {
            return value.ToString(m_dateTextFormat, m_cultureInfo);
        }

        private string CreateTimeText(System.DateTime value, bool twelveHourClock)
        {
            return value.ToString(twelveHourClock ? m_twelveHourTimeTextFormat : m_timeTextFormat, m_cultureInfo);
        }

        private readonly CultureInfo m_cultureInfo;
        private readonly string m_dateTextFormat;
        private readonly string m_timeTextFormat;
        private readonly string m_twelveHourTimeTextFormat;
        private readonly ITextStyle m_dateTimeTextFillStyle;
        private readonly ITextStyle m_dateTimeTextStrokeStyle;
        /// <summary>
        /// The sample dates are built in the Gregorian calendar.
        /// </summary>
        private static readonly GregorianCalendar s_calendar = new GregorianCalendar();
        private static readonly System.DateTime s_widestDateTime = new System.DateTime(2022, 2, 22, 22, 22, 22, s_calendar);
        private static readonly System.DateTime s_widestTimeAM = new System.DateTime(2022, 2, 22, 2, 22, 22, s_calendar);
        private static readonly System.DateTime s_widestTimePM = new System.DateTime(2022, 2, 22, 12, 22, 22, s_calendar);
        private const string s_fontFamily = "gm_font_family_regular";
        /// <summary>
        /// Measured once in the constructor; widths of strings rendered later are not checked
        /// against it.
        /// </summary>
        private readonly float m_maxWidth;
        private readonly float m_textY;
        private const int s_height = 44;
        private const int s_textSize = 19;
        private const int s_bottomTextPadding = 2;
        private const int s_heightPadding = 4;
        private const float s_dropShadowDX = 0;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;
        private const float s_strokeWidth = 1.25f;
    }
}
