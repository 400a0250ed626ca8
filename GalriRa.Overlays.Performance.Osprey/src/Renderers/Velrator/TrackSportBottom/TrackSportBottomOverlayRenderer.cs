namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TrackSportBottom;

/// <summary>
/// A renderer for <see cref="IVelratorTrackSportBottomOverlay"/>
/// </summary>
public class TrackSportBottomOverlayRenderer : OverlayRendererBase<IVelratorTrackSportBottomOverlay>
{
	/// <summary>
	/// The design width of 495.06 is stored as a double and cast back to float for the scale.
	/// </summary>
	private const double s_width = 495.06f;
	private const int s_height = 81;
	private readonly IOverlayRenderer<IForcesBrakeAndThrottleOverlay> m_forcesBreakAndThrottleRenderer;
	private readonly IOverlayRenderer<IGearOverlay> m_gearRenderer;
	private readonly IOverlayRenderer<ITachoEngineStartStopOverlay> m_tachoEngineStartStopRenderer;

	/// <summary>
	/// Initializes a new instance of the <see cref="TrackSportBottomOverlayRenderer"/> class.
	/// </summary>
	/// <param name="forcesBreakAndThrottleRenderer">
	/// The forces break and throttle renderer.
	/// </param>
	/// <param name="gearRenderer">
	/// The gear renderer.
	/// </param>
	/// <param name="tachoEngineStartStopRenderer">
	/// The tacho and engine start stop renderer.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="forcesBreakAndThrottleRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="gearRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="tachoEngineStartStopRenderer"/> is <c>null</c>.
	/// </exception>
	public TrackSportBottomOverlayRenderer(
		IOverlayRenderer<IForcesBrakeAndThrottleOverlay> forcesBreakAndThrottleRenderer,
		IOverlayRenderer<IGearOverlay> gearRenderer,
		IOverlayRenderer<ITachoEngineStartStopOverlay> tachoEngineStartStopRenderer)
	{
		m_forcesBreakAndThrottleRenderer = forcesBreakAndThrottleRenderer.ThrowIfNull(nameof(forcesBreakAndThrottleRenderer));
		m_gearRenderer = gearRenderer.ThrowIfNull(nameof(gearRenderer));
		m_tachoEngineStartStopRenderer = tachoEngineStartStopRenderer.ThrowIfNull(nameof(tachoEngineStartStopRenderer));
	}

	/// <inheritdoc/>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="overlay"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="canvas"/> is <c>null</c>.
	/// </exception>
	protected override void RenderOverlay(IVelratorTrackSportBottomOverlay overlay, ICanvas canvas)
	{
		overlay.ThrowIfNull(nameof(overlay));
		canvas.ThrowIfNull(nameof(canvas));

		RectangleF deviceClipBound = canvas.GetDeviceClipBounds();

		// A uniform scale from 495.06 by 81 design units keeps the aspect ratio. For example, a
		// 990.12 by 162 clip gives a scale of 2.
		float scale = Math.Min(deviceClipBound.Width / (float)s_width, deviceClipBound.Height / s_height);

		// Forces Break and Throttle region
		canvas.Save();
		// The region runs to y 88.2, past the 81-unit height, so the parent clip trims it.
		RectangleF forcesBreakAndThrottleRegionBounds = new(10 * scale, 15 * scale, 142.95f * scale, 73.2f * scale);
		canvas.ClipRect(forcesBreakAndThrottleRegionBounds);

		m_forcesBreakAndThrottleRenderer.Render(overlay.ForcesBrakeAndThrottleOverlay, canvas);

		canvas.Restore();

		// Tacho and Start/Stop
		canvas.Save();
		// This region spans x 165 to 465 and overlaps the gear region that starts at 407. The gear
		// is rendered last, so it draws on top of the overlap.
		RectangleF tachoAndStartStopRegionBounds = new(165 * scale, 17 * scale, 300 * scale, 58 * scale);
		canvas.ClipRect(tachoAndStartStopRegionBounds);

		m_tachoEngineStartStopRenderer.Render(overlay.TachoEngineStartStopOverlay, canvas);

		canvas.Restore();

		// Gear
		canvas.Save();
		RectangleF gearRegionBounds = new(407 * scale, 15 * scale, 75 * scale, 68 * scale);
		canvas.ClipRect(gearRegionBounds);

		m_gearRenderer.Render(overlay.GearOverlay, canvas);

		canvas.Restore();
	}
}
