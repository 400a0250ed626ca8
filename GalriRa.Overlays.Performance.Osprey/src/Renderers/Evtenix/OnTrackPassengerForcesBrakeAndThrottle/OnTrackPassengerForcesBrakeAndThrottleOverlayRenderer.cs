/*
 * Composes a forces, brake and throttle display from four child renderers. Each child is drawn in
 * its own clipped rectangle taken from a 268 by 189 design area that is scaled uniformly. The
 * brake and throttle renderers are the ones the container registered under the GM sport keys. Two
 * text labels are recorded once into a picture and replayed every render. The cached picture is
 * dropped when the translated string resources change, so the next render re-records the labels
 * with the new strings. Dispose disposes the picture recorder and unsubscribes from the resources
 * event.
 */
using System;
using System.Drawing;
using Autofac.Features.AttributeFilters;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using IGDTDrawing = GalriRa.Drawing;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.OnTrackPassengerForcesBrakeAndThrottle
{
  public class OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer : OverlayRendererBase<IForcesBrakeAndThrottleOverlay>, IDisposable
  {
    private readonly ITranslatedStringProvider m_translatedStringProvider;
    private readonly IOverlayRenderer<IFrictionBubbleOverlay> m_frictionBubbleRenderer;
    private readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
    private readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
    private readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;
    private readonly IPictureRecorder m_pictureRecorder;

    /// <summary>
    /// Null before the first render and after each resources change; RenderOverlay records it on
    /// demand.
    /// </summary>
    private IPicture? m_textLabelPicture;

    private const float s_width = 268.0F;
    private const float s_height = 189.0F;
    private const string s_fontFamily = "gm_font_family_light";
    private const float s_brakeThrottleTextSize = 15.8F;
    private readonly ITextStyle m_brakeThrottleTextStyle;
    /// <summary>
    /// Guards Dispose so the recorder is disposed and the handler removed only once.
    /// </summary>
    private bool m_isDisposed;

    public OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer(
      ITranslatedStringProvider translatedStringProvider,
      IPictureRecorder pictureRecorder,
      IFontRegistrar fontRegistrar,
      IOverlayRenderer<IFrictionBubbleOverlay> frictionBubbleRenderer,
      [KeyFilter(OverlayRendererKeys.GMBrakeSport)] IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
      [KeyFilter(OverlayRendererKeys.GMThrottleSport)] IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
      IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeRenderer
    )
    {
      m_translatedStringProvider = translatedStringProvider.ThrowIfNull(nameof(translatedStringProvider));
      // Subscription is removed in Dispose; until then the provider holds a reference to this
      // renderer.
      m_translatedStringProvider.ResourcesChanged += TranslatedStringProvider_ResourcesChanged;
      m_frictionBubbleRenderer = frictionBubbleRenderer.ThrowIfNull(nameof(frictionBubbleRenderer));
      m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
      m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
      m_forcesMagnitudeRenderer = forcesMagnitudeRenderer.ThrowIfNull(nameof(forcesMagnitudeRenderer));
      m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
      fontRegistrar.ThrowIfNull(nameof(fontRegistrar));

      // Label style is built directly from the font registrar, in white at 15.8 units.
      m_brakeThrottleTextStyle = new TextStyle(fontRegistrar)
      {
        FontStyle = IGDTDrawing.FontStyle.None,
        FontFamily = s_fontFamily,
        FillStyle = IGDTDrawing.FillStyle.Fill,
        Color = Color.White,
        TextSize = s_brakeThrottleTextSize,
        AntiAlias = true
      };
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the first call with disposing true does any work; later calls, and calls with
      // disposing false, do nothing.
      if (!m_isDisposed && disposing)
      {
        m_isDisposed = true;
        m_pictureRecorder.Dispose();
        m_translatedStringProvider.ResourcesChanged -= TranslatedStringProvider_ResourcesChanged;
      }
    }

    #region OverlayRendererBase

    protected override void RenderOverlay(IForcesBrakeAndThrottleOverlay overlay, ICanvas canvas)
    {
      overlay.ThrowIfNull(nameof(overlay));
      canvas.ThrowIfNull(nameof(canvas));

      var renderBounds = canvas.GetDeviceClipBounds();
      // For example, 536 by 378 bounds give min(2, 2) = 2.
      var renderScale = Math.Min(renderBounds.Width / s_width, renderBounds.Height / s_height);

      // Child rectangles are scaled design values measured from the canvas origin, without the
      // bounds offset that the label picture gets through NormalizeBounds.
      var avaliableBounds = new RectangleF(95.0F * renderScale, 4.0F * renderScale, 45.0F * renderScale, 26.0F * renderScale);
      canvas.Save();
      canvas.ClipRect(avaliableBounds);
      m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
      canvas.Restore();

      var avaliableBrakeBounds = new RectangleF(23.5F * renderScale, 5.0F * renderScale, 71.61F * renderScale, 245.92F * renderScale);
      canvas.Save();
      canvas.ClipRect(avaliableBrakeBounds);
      m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
      canvas.Restore();

      var avaliableFrictionBubbleBounds = new RectangleF(56.0F * renderScale, 30.0F * renderScale, 124.26F * renderScale, 124.26F * renderScale);
      canvas.Save();
      canvas.ClipRect(avaliableFrictionBubbleBounds);
      m_frictionBubbleRenderer.Render(overlay.FrictionBubbleOverlay, canvas);
      canvas.Restore();

      var avaliableThrottleBounds = new RectangleF(141.2F * renderScale, 5.0F * renderScale, 71.61F * renderScale, 245.92F * renderScale);
      canvas.Save();
      canvas.ClipRect(avaliableThrottleBounds);
      m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
      canvas.Restore();

      // Recorded at most once per cache lifetime, using the clip bounds current at this point,
      // after the children's Restore calls.
      m_textLabelPicture ??= CreateTextLabelPicture(canvas.GetDeviceClipBounds());
      canvas.Save();
      // The picture holds design coordinates, so replaying it under the normalized transform
      // scales and positions the labels.
      canvas.NormalizeBounds(renderBounds.Location, renderScale);
      canvas.DrawPicture(m_textLabelPicture);
      canvas.Restore();
    }

    #endregion

    #region Render and Create Methods

    /// <summary>
    /// Records the brake label at design (1, 154) and the throttle label at (195, 154). When the
    /// provider returns null for a key, the text falls back to the built-in resource string.
    /// </summary>
    internal IPicture CreateTextLabelPicture(RectangleF bounds)
    {
      // The using declaration disposes the recording canvas at the end of the method, after
      // EndRecording has already produced the picture.
      using var recordingCanvas = m_pictureRecorder.BeginRecording(bounds);
      recordingCanvas.DrawText(m_translatedStringProvider.GetLocaleString("pdr_8_1_F_Passenger_Braking_Title_csm") ?? Resources.OnTrackPassengerForcesBrakeAndThrottle_Brake_Label, 1.0F, 154.0F, m_brakeThrottleTextStyle);
      recordingCanvas.DrawText(m_translatedStringProvider.GetLocaleString("pdr_8_1_F_Passenger_GForce_Acceleration_csm") ?? Resources.OnTrackPassengerForcesBrakeAndThrottle_Throttle_Label, 195.0F, 154.0F, m_brakeThrottleTextStyle);

      return m_pictureRecorder.EndRecording();
    }

    #endregion
    /// <summary>
    /// Dropping the picture makes the next RenderOverlay record the labels again with the updated
    /// translations.
    /// </summary>
    private void TranslatedStringProvider_ResourcesChanged(object? sender, EventArgs e)
    {
      m_textLabelPicture = null;
    }
  }
}
