/*
 * Lays out five child renderers (throttle bar, brake bar, forces magnitude, gear, and tacho with
 * engine start/stop) on one canvas by treating the canvas as a 493 by 81 unit design area.
 * RenderOverlay derives one uniform scale from the canvas clip bounds. For each child it saves the
 * canvas state, clips to that child's scaled rectangle, renders the matching sub-overlay and
 * restores, so no clip carries into the next child. The children are injected once and kept for
 * the renderer's lifetime.
 */
using System;
using System.Drawing;
using Autofac.Features.AttributeFilters;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimingBottom;

public class TimingBottomOverlayRenderer : OverlayRendererBase<ITimingBottomOverlay>
{
    /// <summary>
    /// Design-space width and height; every child rectangle below is expressed in these units and
    /// multiplied by one scale factor.
    /// </summary>
    private const int s_width = 493;
    private const int s_height = 81;

    private readonly IOverlayRenderer<IThrottlePositionOverlay> m_throttlePositionRenderer;
    private readonly IOverlayRenderer<IBrakePositionOverlay> m_brakePositionRenderer;
    private readonly IOverlayRenderer<IForcesMagnitudeOverlay> m_forcesMagnitudeRenderer;
    private readonly IOverlayRenderer<IGearOverlay> m_gearRenderer;
    private readonly IOverlayRenderer<ITachoEngineStartStopOverlay> m_tachoEngineStartStopRenderer;

    /// <summary>
    /// The KeyFilter attributes pick the keyed timing variants of the throttle and brake renderers,
    /// while the other three are resolved by type alone; any null argument throws.
    /// </summary>
    public TimingBottomOverlayRenderer([KeyFilter(OverlayRendererKeys.GMThrottleTiming)] IOverlayRenderer<IThrottlePositionOverlay> throttlePositionRenderer,
                                       [KeyFilter(OverlayRendererKeys.GMBrakeTiming)] IOverlayRenderer<IBrakePositionOverlay> brakePositionRenderer,
                                       IOverlayRenderer<IForcesMagnitudeOverlay> forcesMagnitudeRenderer,
                                       IOverlayRenderer<IGearOverlay> gearRenderer,
                                       IOverlayRenderer<ITachoEngineStartStopOverlay> tachoEngineStartStopRenderer)
    {
        m_throttlePositionRenderer = throttlePositionRenderer.ThrowIfNull(nameof(throttlePositionRenderer));
        m_brakePositionRenderer = brakePositionRenderer.ThrowIfNull(nameof(brakePositionRenderer));
        m_forcesMagnitudeRenderer = forcesMagnitudeRenderer.ThrowIfNull(nameof(forcesMagnitudeRenderer));
        m_gearRenderer = gearRenderer.ThrowIfNull(nameof(gearRenderer));
        m_tachoEngineStartStopRenderer = tachoEngineStartStopRenderer.ThrowIfNull(nameof(tachoEngineStartStopRenderer));
    }
    
    protected override void RenderOverlay(ITimingBottomOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        RectangleF localBounds = canvas.GetDeviceClipBounds();
        // Taking the smaller ratio keeps the layout's aspect ratio and fits it inside the canvas:
        // bounds 986 by 200 give min(2, 2.47) = 2, so the throttle rectangle becomes (94, 32, 50,
        // 110).
        float incrementalFactor = Math.Min(localBounds.Width / s_width, localBounds.Height / s_height);

        // Throttle
        canvas.Save();
        RectangleF throttleClipRect = new (47 * incrementalFactor, 16 * incrementalFactor, 25 * incrementalFactor, 55 * incrementalFactor);
        canvas.ClipRect(throttleClipRect);
        m_throttlePositionRenderer.Render(overlay.ThrottlePositionOverlay, canvas);
        canvas.Restore();

        // Brakes
        canvas.Save();
        // Brakes sit left of the throttle at the same height and size, spanning x 11 to 36 against
        // the throttle's 47 to 72.
        RectangleF brakesClipRect = new (11 * incrementalFactor, 16 * incrementalFactor, 25 * incrementalFactor, 55 * incrementalFactor);
        canvas.ClipRect(brakesClipRect);
        m_brakePositionRenderer.Render(overlay.BrakePositionOverlay, canvas);
        canvas.Restore();

        // Forces  Magnitude G's
        canvas.Save();
        RectangleF magnitudeGsClipRect = new (83 * incrementalFactor, 53 * incrementalFactor, 88.5f * incrementalFactor, 20 * incrementalFactor);
        canvas.ClipRect(magnitudeGsClipRect);
        m_forcesMagnitudeRenderer.Render(overlay.ForcesMagnitudeOverlay, canvas);
        canvas.Restore();

        // Gear
        canvas.Save();
        RectangleF gearClipRect = new (408 * incrementalFactor, 16 * incrementalFactor, 75 * incrementalFactor, 68 * incrementalFactor);
        canvas.ClipRect(gearClipRect);
        m_gearRenderer.Render(overlay.GearOverlay, canvas);
        canvas.Restore();

        // Tacho Engine Start Stop
        canvas.Save();
        RectangleF tachoEngineStartStopClipRect = new (171 * incrementalFactor, 17 * incrementalFactor, 226 * incrementalFactor, 59 * incrementalFactor);
        canvas.ClipRect(tachoEngineStartStopClipRect);
        m_tachoEngineStartStopRenderer.Render(overlay.TachoEngineStartStopOverlay, canvas);
        canvas.Restore();
    }
}
