/*
 * Composes a passenger forces view from four child renderers plus three text labels, on a 1159x732
 * design grid scaled to the canvas clip. Each child is given the canvas clipped to its own scaled
 * region inside Save/Restore. The children draw in a fixed order, so later ones paint over earlier
 * ones where regions overlap. The labels are recorded once into a cached picture at design
 * coordinates and replayed under the scale transform. A resources-changed event clears that cache,
 * so the next render records the labels again with new translations.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using Autofac.Features.AttributeFilters;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.OnTrackPassengerForcesBrakeAndThrottle
{
    public class OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer : OverlayRendererBase<IForcesBrakeAndThrottleOverlay>, IDisposable
    {
        private static readonly Color s_brakeThrottleTextColor = Color.FromArgb(143, 162, 174);

        private readonly ITranslatedStringProvider m_translatedStringProvider;
        private readonly IOverlayRenderer<IFrictionBubbleOverlay> m_frictionBubbleRenderer;
        private readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
        private readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
        private readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;
        private readonly IPictureRecorder m_pictureRecorder;

        /// <summary>
        /// Null until the first render, and null again after each ResourcesChanged event until the
        /// next render.
        /// </summary>
        private IPicture? m_textLabelPicture;

        private bool m_isDisposed;

        /// <summary>
        /// Design size that every region and label position below is expressed in.
        /// </summary>
        private const float s_width = 1159;
        private const float s_height = 732;
        private const string s_fontFamily = "gm_font_family_light";

        private const float s_gForceTextSize = 55.0f;
        private const float s_brakeThrottleTextSize = 45.0f;

        private readonly ITextStyle m_gForceTextStyle;
        private readonly ITextStyle m_brakeThrottleTextStyle;

        /// <summary>
        /// The key filters choose which registered brake and throttle renderers are injected.
        /// </summary>
        public OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer(ITranslatedStringProvider translatedStringProvider,
            IPictureRecorder pictureRecorder,
            IFontRegistrar fontRegistrar,
            IOverlayRenderer<IFrictionBubbleOverlay> frictionBubbleRenderer,
            [KeyFilter(OverlayRendererKeys.GMBrakeSport)] IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
            [KeyFilter(OverlayRendererKeys.GMThrottleSport)] IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
            IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeRenderer)
        {
            m_translatedStringProvider = translatedStringProvider.ThrowIfNull(nameof(translatedStringProvider));
            // This subscription keeps the instance reachable from the provider until Dispose
            // removes it.
            m_translatedStringProvider.ResourcesChanged += TranslatedStringProvider_ResourcesChanged;
            m_frictionBubbleRenderer = frictionBubbleRenderer.ThrowIfNull(nameof(frictionBubbleRenderer));
            m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
            m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
            m_forcesMagnitudeRenderer = forcesMagnitudeRenderer.ThrowIfNull(nameof(forcesMagnitudeRenderer));
            m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
            fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
            m_gForceTextStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = Color.White,
                TextSize = s_gForceTextSize
            };
            m_brakeThrottleTextStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = s_brakeThrottleTextColor,
                TextSize = s_brakeThrottleTextSize,
                AntiAlias = true
            };
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Acts only on the first call with disposing true. It disposes the injected recorder,
        /// which this renderer treats as its own, and unsubscribes from the provider.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                m_pictureRecorder.Dispose();
                m_translatedStringProvider.ResourcesChanged -= TranslatedStringProvider_ResourcesChanged;
            }
        }

        protected override void RenderOverlay(IForcesBrakeAndThrottleOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            RectangleF clipBounds = canvas.GetDeviceClipBounds();
            // For a 579.5x366 clip, both ratios are 0.5, so every design coordinate is halved.
            float scale = MathF.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

            canvas.Save();
            // Design region (30,172) with size 230x90. A child that sizes itself from
            // GetDeviceClipBounds, as the renderers above do, sees only this region.
            RectangleF forcesMagnitudeBounds = new(30 * scale, 172 * scale, 230 * scale, 90 * scale);
            canvas.ClipRect(forcesMagnitudeBounds);
            m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The brake column spans design x 240–470, overlapping the friction bubble at x
            // 390–1001. The bubble is drawn later and covers the overlap.
            RectangleF brakePositionBounds = new(240 * scale, 0, 230 * scale, s_height * scale);
            canvas.ClipRect(brakePositionBounds);
            m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            RectangleF frictionBubbleBounds = new(390 * scale, 62 * scale, 611 * scale, 611 * scale);
            canvas.ClipRect(frictionBubbleBounds);
            m_frictionBubbleRenderer.Render(overlay.FrictionBubbleOverlay, canvas);
            canvas.Restore();

            canvas.Save();
            // The throttle column spans x 921–1151, overlapping the bubble's right edge. It is
            // drawn after the bubble, so it sits on top.
            RectangleF throttlePositionBounds = new(921 * scale, 0, 230 * scale, s_height * scale);
            canvas.ClipRect(throttlePositionBounds);
            m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
            canvas.Restore();

            // Recorded lazily from the full clip bounds, which are restored at this point. The
            // recording is reused on later renders until it is cleared.
            m_textLabelPicture ??= CreateTextLabelPicture(canvas.GetDeviceClipBounds());

            canvas.Save();
            // The labels were recorded in design units, so the same normalization as the other
            // renderers scales them to the current clip.
            canvas.NormalizeBounds(clipBounds.Location, scale);
            canvas.DrawPicture(m_textLabelPicture);
            canvas.Restore();
        }

        /// <summary>
        /// Draws three labels at fixed design positions. Each uses the translated string, or the
        /// Resources text when the provider returns null.
        /// </summary>
        internal IPicture CreateTextLabelPicture(RectangleF bounds)
        {
            // The recording canvas is disposed at the end of the method, after EndRecording has
            // produced the picture.
            using var canvas = m_pictureRecorder.BeginRecording(bounds);

            canvas.DrawText(m_translatedStringProvider.GetLocaleString("pdr_8_1_F_Passenger_GForce_Title_csm")
                ?? Resources.OnTrackPassengerForcesBrakeAndThrottle_Gforce_Label,
                35,
                140,
                m_gForceTextStyle);

            canvas.DrawText(m_translatedStringProvider.GetLocaleString("pdr_8_1_F_Passenger_Braking_Title_csm")
                ?? Resources.OnTrackPassengerForcesBrakeAndThrottle_Brake_Label,
                310,
                715,
                m_brakeThrottleTextStyle);

            canvas.DrawText(m_translatedStringProvider.GetLocaleString("pdr_8_1_F_Passenger_GForce_Acceleration_csm")
                ?? Resources.OnTrackPassengerForcesBrakeAndThrottle_Throttle_Label,
                960,
                715,
                m_brakeThrottleTextStyle);

            return m_pictureRecorder.EndRecording();
        }

        /// <summary>
        /// Clearing the cache makes the next RenderOverlay record the labels again with the changed
        /// strings.
        /// </summary>
        private void TranslatedStringProvider_ResourcesChanged(object? sender, EventArgs e)
        {
            m_textLabelPicture = null;
        }
    }
}
