/*
 * Draws a horizontal electric-vehicle power gauge made of two slanted bars side by side. The left
 * bar fills with a green gradient, leftward from its right end, as the value goes below zero. The
 * right bar fills with a white gradient, rightward, as the value goes above zero. The static parts
 * (both dark bar backgrounds and two icons) are recorded into m_framePicture on the first render
 * and replayed every frame. Each render scales the 202 by 23 design box to the clip bounds, clamps
 * the value to -100..100, draws the frame, then the two fills. At most one fill is non-empty for
 * any value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using Autofac.Features.OwnedInstances;
using Autofac.Util;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ElectricVehiclePowerGauge
{
    /// <summary>
    /// Owns the picture recorder and the two icon pictures once constructed, and releases them in
    /// Dispose.
    /// </summary>
    public class ElectricVehiclePowerGaugeOverlayRenderer : OverlayRendererBase<IElectricVehiclePowerGaugeOverlay>,
        IDisposable
    {
        private readonly IPictureRecorder m_pictureRecorder;
        private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
        private const string s_batteryChargeResourceName = "GalriRa.Overlays.Performance.Osprey.serialized.icn_evtenix_ev_regen.svg.picture";
        private const string s_batteryDrainResourceName = "GalriRa.Overlays.Performance.Osprey.serialized.icn_evtenix_ev_powerOut.svg.picture";

        /// <summary>
        /// Null until the first RenderOverlay call builds it through CreateFramePicture; reused on
        /// every frame after that.
        /// </summary>
        private IPicture m_framePicture;

        private readonly Owned<IPicture> m_batteryChargeIcon;
        private readonly Owned<IPicture> m_batteryDrainIcon;

        /// <summary>
        /// Alpha 179 of 255 makes the bar backgrounds and the light end of the white gradient about
        /// 70% opaque.
        /// </summary>
        private readonly static Color s_meterBackgroundColor = Color.FromArgb(179, 0, 0, 0);
        private readonly static Color s_barWhite = Color.FromArgb(255, 255, 255);
        private readonly static Color s_barWhiteTransparent = Color.FromArgb(179, 255, 255, 255);
        private readonly static Color s_barGreen = Color.FromArgb(9, 141, 0);
        private readonly static Color s_barGreenDark = Color.FromArgb(11, 171, 0);

        /// <summary>
        /// Overlay values are clamped to this range; a value of -100 or 100 fills a bar completely,
        /// since magnitudes are divided by 100.
        /// </summary>
        private const double s_minValue = -100.0;
        private const double s_maxValue = 100.0;

        /// <summary>
        /// Design box size; every coordinate below is in this space before scaling.
        /// </summary>
        private const int s_overallWidth = 202;
        private const int s_overallHeight = 23;

        /// <summary>
        /// Horizontal offset between a bar's top and bottom edges, which gives each bar end its
        /// slant.
        /// </summary>
        private const float s_meterCutWidth = 5f;
        private const float s_meterHeight = 6.13f;
        private const float s_meterTopMargin = 8.89f;

        // Regen gauge
        private const float s_regenGaugeLeftMargin = 27.27f;
        /// <summary>
        /// The regen bar spans x 27.27 to 105.79, and its fillable width is 105.79 - 27.27 - 5 =
        /// 73.52.
        /// </summary>
        private const float s_regenGaugeFarRightPoint = 105.79f;

        // Power gauge
        private const float s_powerGaugeLeftMargin = 103.8f;
        /// <summary>
        /// The power bar spans x 103.8 to 183.24, with a fillable width of 183.24 - 103.8 - 5 =
        /// 74.44. The facing ends of the two bars slant the same way, leaving a gap of about 3
        /// units between them.
        /// </summary>
        private const float s_powerGaugeFarRightPoint = 183.24f;

        // Battery charge
        private const float s_batteryChargeX = 2f;
        /// <summary>
        /// Top-left position of the charge icon; the drain icon is drawn at s_powerX with y 0.
        /// </summary>
        private const float s_batteryChargeY = 4.5f;

        private const float s_powerX = 186f;

        private bool m_isDisposed;


        /// <summary>
        /// Two-stop gradients: colour i sits at m_gradientPositions[i], so each gradient runs from
        /// its first colour at the start point to its second at the end point.
        /// </summary>
        private readonly List<Color> m_whiteGradientColors;
        private readonly List<float> m_gradientPositions;
        private readonly List<Color> m_greenGradientColors;

        private readonly IStyle m_meterBackgroundStyle;

        public ElectricVehiclePowerGaugeOverlayRenderer(
            IPictureRecorder pictureRecorder,
            PictureFactory pictureFactory,
            Func<Owned<IPathBuilder>> pathBuilderFactory,
            Func<IStyle> styleFactory)
        {
            m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
            pictureFactory.ThrowIfNull(nameof(pictureFactory));
            m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));
            styleFactory.ThrowIfNull(nameof(styleFactory));

            m_batteryChargeIcon = OspreyRendererHelper.CreatePicture(pictureFactory, s_batteryChargeResourceName);
            m_batteryDrainIcon = OspreyRendererHelper.CreatePicture(pictureFactory, s_batteryDrainResourceName);

            m_gradientPositions = new List<float> { 0f, 1f };
            m_whiteGradientColors = new List<Color> { s_barWhiteTransparent, s_barWhite };
            m_greenGradientColors = new List<Color> { s_barGreen, s_barGreenDark };

            m_meterBackgroundStyle = styleFactory();
            m_meterBackgroundStyle.Color = s_meterBackgroundColor;
            m_meterBackgroundStyle.AntiAlias = true;
        }

        /// <summary>
        /// Standard dispose pattern; Dispose(false) releases nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return early. A call with disposing false returns without setting the
            // flag, so a later Dispose() still releases everything.
            if (m_isDisposed) return;
            if (!disposing) return;

            m_isDisposed = true;

            // Disposes the injected recorder too, so no other code should keep using it after this
            // renderer is disposed.
            m_pictureRecorder.Dispose();
            m_batteryChargeIcon.Dispose();
            m_batteryDrainIcon.Dispose();
        }

        protected override void RenderOverlay(IElectricVehiclePowerGaugeOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            // Uniform scale. A 404 by 46 clip gives min(2, 2) = 2. A 404 by 23 clip gives min(2,
            // 1) = 1, and the gauge is then narrower than the clip.
            var clipBounds = (RectangleF) canvas.GetDeviceClipBounds();
            var normalizedScale = Math.Min(clipBounds.Width / (float)s_overallWidth,
                clipBounds.Height / (float)s_overallHeight);

            var value = Math.Clamp(overlay.ElectricVehiclePower, s_minValue, s_maxValue);
            // Math.Clamp passes NaN through, so NaN is mapped to 0 here, which leaves both bars
            // empty.
            if (double.IsNaN(value)) value = 0d;

            canvas.Save();
            // From here, drawing uses design units; Restore at the end undoes this for later
            // drawing on the canvas.
            canvas.NormalizeBounds(clipBounds.Location, normalizedScale);

            // Recorded on first use, then replayed. The fills below must come after it to appear
            // over the dark backgrounds.
            m_framePicture ??= CreateFramePicture();
            canvas.DrawPicture(m_framePicture);

            DrawRegenGauge(canvas, value);
            DrawPowerGauge(canvas, value);

            canvas.Restore();
        }

        private void DrawRegenGauge(ICanvas canvas, double overlayValue)
        {
            // Only negative values fill this bar: -50 gives a magnitude of 0.5. Zero or positive
            // values return before any path is built.
            var magnitude = (float)(overlayValue < 0 ? Math.Abs(overlayValue) : 0) / 100f;
            if (magnitude == 0f) return;

            // For -50, the full width is 73.52 and the current width 36.76. The fill's bottom-left
            // x is 27.27 + 36.76 = 64.03 and its top-left x is 69.03, while the right end stays on
            // the bar's slanted edge.
            var fullRegenGaugeWidth = s_regenGaugeFarRightPoint - s_regenGaugeLeftMargin - s_meterCutWidth;
            var currentRegenGaugeWidth = fullRegenGaugeWidth * magnitude;

            // Each path builder is an owned instance, disposed when this scope ends.
            using var pathBuilderScoped = m_pathBuilderFactory();
            var regenPowerGauge = pathBuilderScoped.Value
                .MoveTo(s_regenGaugeFarRightPoint, s_meterTopMargin)
                .LineTo(s_regenGaugeFarRightPoint - s_meterCutWidth, s_meterTopMargin + s_meterHeight)
                .LineTo(s_regenGaugeLeftMargin + (fullRegenGaugeWidth - currentRegenGaugeWidth), s_meterTopMargin + s_meterHeight)
                .LineTo(s_regenGaugeLeftMargin + (fullRegenGaugeWidth - currentRegenGaugeWidth) + s_meterCutWidth,
                    s_meterTopMargin)
                .Close()
                .Build();
            // The gradient runs right to left, from s_barGreen at the bar's right end to
            // s_barGreenDark at the fill's bottom-left x, so it stretches with the fill.
            canvas.DrawLinearGradient(
                regenPowerGauge,
                new PointF(s_regenGaugeFarRightPoint, 0f),
                new PointF(s_regenGaugeLeftMargin + (fullRegenGaugeWidth - currentRegenGaugeWidth), 0f),
                m_greenGradientColors,
                m_gradientPositions);
        }

        private void DrawPowerGauge(ICanvas canvas, double overlayValue)
        {
            // Only positive values fill this bar, and the fill grows rightward from the left
            // slanted edge.
            var magnitude = (float)(overlayValue > 0 ? overlayValue : 0) / 100f;
            if (magnitude == 0f) return;

            // For 25, the full width is 74.44 and the current width 18.61. The fill's top-right x
            // is 103.8 + 5 + 18.61 = 127.41 and its bottom-right x is 122.41.
            const float fullPowerGaugeWidth = s_powerGaugeFarRightPoint - s_powerGaugeLeftMargin - s_meterCutWidth;
            var currentPowerGaugeWidth = fullPowerGaugeWidth * magnitude;

            using var pathBuilderScoped = m_pathBuilderFactory();
            var powerPowerGauge = pathBuilderScoped.Value
                .MoveTo(s_powerGaugeLeftMargin, s_meterTopMargin + s_meterHeight)
                .LineTo(s_powerGaugeLeftMargin + s_meterCutWidth, s_meterTopMargin)
                .LineTo(s_powerGaugeLeftMargin + s_meterCutWidth + currentPowerGaugeWidth, s_meterTopMargin)
                .LineTo(s_powerGaugeLeftMargin + currentPowerGaugeWidth, s_meterTopMargin + s_meterHeight)
                .Close()
                .Build();

            // White gradient from the bar's left x to the fill's top-right x, translucent at the
            // left and opaque at the fill's tip.
            canvas.DrawLinearGradient(
                powerPowerGauge,
                new PointF(s_powerGaugeLeftMargin, 0f),
                new PointF(s_powerGaugeLeftMargin + s_meterCutWidth + currentPowerGaugeWidth, 0f),
                m_whiteGradientColors,
                m_gradientPositions);
        }

        /// <summary>
        /// Records the static layer in design units: both bar backgrounds as full-length slanted
        /// quadrilaterals, then the two icons.
        /// </summary>
        private IPicture CreateFramePicture()
        {
            // The recording bounds are the design box, the same space the fills are drawn in.
            using var recordingCanvas = m_pictureRecorder.BeginRecording(
              new RectangleF(0, 0, s_overallWidth, s_overallHeight));

            using (var pathBuilderScoped = m_pathBuilderFactory())
            {
                var regenPowerGauge = pathBuilderScoped.Value
                    .MoveTo(s_regenGaugeFarRightPoint, s_meterTopMargin)
                    .LineTo(s_regenGaugeFarRightPoint - s_meterCutWidth, s_meterTopMargin + s_meterHeight)
                    .LineTo(s_regenGaugeLeftMargin, s_meterTopMargin + s_meterHeight)
                    .LineTo(s_regenGaugeLeftMargin + s_meterCutWidth, s_meterTopMargin)
                    .Close()
                    .Build();

                recordingCanvas.DrawPath(regenPowerGauge, m_meterBackgroundStyle);
            }

            using (var pathBuilderScoped = m_pathBuilderFactory())
            {
                var chargePowerGauge = pathBuilderScoped.Value
                    .MoveTo(s_powerGaugeLeftMargin + s_meterCutWidth, s_meterTopMargin)
                    .LineTo(s_powerGaugeFarRightPoint, s_meterTopMargin)
                    .LineTo(s_powerGaugeFarRightPoint - s_meterCutWidth, s_meterTopMargin + s_meterHeight)
                    .LineTo(s_powerGaugeLeftMargin, s_meterTopMargin + s_meterHeight)
                    .Close()
                    .Build();

                recordingCanvas.DrawPath(chargePowerGauge, m_meterBackgroundStyle);
            }

            // The charge icon sits left of the regen bar; the drain icon sits right of the power
            // bar, which ends at 183.24 before s_powerX of 186.
            recordingCanvas.DrawPicture(m_batteryChargeIcon.Value,
                new PointF(s_batteryChargeX, s_batteryChargeY));

            recordingCanvas.DrawPicture(m_batteryDrainIcon.Value,
                new PointF(s_powerX, 0f));

            // The caller stores this recording in m_framePicture.
            return m_pictureRecorder.EndRecording();
        }
    }
}
