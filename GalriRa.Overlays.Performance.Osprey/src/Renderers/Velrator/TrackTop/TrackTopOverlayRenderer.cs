namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TrackTop;

/// <summary>
/// Renders <see cref="ITrackTopOverlay"/>.
/// </summary>
public class TrackTopOverlayRenderer : OverlayRendererBase<ITrackTopOverlay>
{
	private readonly IOverlayRenderer<ILapTimeOverlay> m_lapTimeRenderer;
	private readonly IOverlayRenderer<ITimeDeltaOverlay> m_timeDeltaTextualRenderer;
	private readonly IOverlayRenderer<ITimeDeltaOverlay> m_timeDeltaIndicatorRenderer;
	private readonly IOverlayRenderer<IVehicleSpeedOverlay> m_vehicleSpeedRenderer;
	private readonly IOverlayRenderer<IActiveHandlingOverlay> m_activeHandlingRenderer;
	private readonly IOverlayRenderer<IPerformanceTractionModeOverlay> m_performanceTractionModeRenderer;
	private readonly IOverlayRenderer<IDriveModeOverlay> m_driveModeRenderer;
	private readonly IOverlayRenderer<ITrackMapOverlay> m_trackMapRenderer;
	private readonly IOverlayRenderer<ISteeringAngleOverlay> m_steeringAngleRenderer;
	private const int s_width = 493;
	private const int s_height = 81;

	/// <summary>
	/// Initializes a new instance of the <see cref="TrackTopOverlayRenderer"/> class.
	/// </summary>
	/// <param name="lapTimeRenderer">
	/// The lap time renderer.
	/// </param>
	/// <param name="timeDeltaTextualRenderer">
	/// The time delta textual renderer.
	/// </param>
	/// <param name="timeDeltaIndicatorRenderer">
	/// The time delta indicator renderer.
	/// </param>
	/// <param name="vehicleSpeedRenderer">
	/// The vehicle speed renderer.
	/// </param>
	/// <param name="activeHandlingRenderer">
	/// The active handling renderer.
	/// </param>
	/// <param name="performanceTractionModeRenderer">
	/// The performance traction mode renderer.
	/// </param>
	/// <param name="driveModeRenderer">
	/// The drive mode renderer.
	/// </param>
	/// <param name="trackMapRenderer">
	/// The track map renderer.
	/// </param>
	/// <param name="steeringAngleRenderer">
	/// The steering angle renderer.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="lapTimeRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="timeDeltaTextualRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="timeDeltaIndicatorRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="vehicleSpeedRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="activeHandlingRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="performanceTractionModeRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="driveModeRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="trackMapRenderer"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="steeringAngleRenderer"/> is <c>null</c>.
	/// </exception>
	public TrackTopOverlayRenderer(
		IOverlayRenderer<ILapTimeOverlay> lapTimeRenderer,
		[KeyFilter(OverlayRendererKeys.GMTimeDeltaTextual)] IOverlayRenderer<ITimeDeltaOverlay> timeDeltaTextualRenderer,
		[KeyFilter(OverlayRendererKeys.GMTimeDeltaIndicator)] IOverlayRenderer<ITimeDeltaOverlay> timeDeltaIndicatorRenderer,
		[KeyFilter(OverlayRendererKeys.GMDigitalVehicleSpeedSport)] IOverlayRenderer<IVehicleSpeedOverlay> vehicleSpeedRenderer,
		IOverlayRenderer<IActiveHandlingOverlay> activeHandlingRenderer,
		IOverlayRenderer<IPerformanceTractionModeOverlay> performanceTractionModeRenderer,
		IOverlayRenderer<IDriveModeOverlay> driveModeRenderer,
		IOverlayRenderer<ITrackMapOverlay> trackMapRenderer,
		IOverlayRenderer<ISteeringAngleOverlay> steeringAngleRenderer)
	{
		m_lapTimeRenderer = lapTimeRenderer.ThrowIfNull(nameof(lapTimeRenderer));
		m_timeDeltaTextualRenderer = timeDeltaTextualRenderer.ThrowIfNull(nameof(timeDeltaTextualRenderer));
		m_timeDeltaIndicatorRenderer = timeDeltaIndicatorRenderer.ThrowIfNull(nameof(timeDeltaIndicatorRenderer));
		m_vehicleSpeedRenderer = vehicleSpeedRenderer.ThrowIfNull(nameof(vehicleSpeedRenderer));
		m_activeHandlingRenderer = activeHandlingRenderer.ThrowIfNull(nameof(activeHandlingRenderer));
		m_performanceTractionModeRenderer = performanceTractionModeRenderer.ThrowIfNull(nameof(performanceTractionModeRenderer));
		m_driveModeRenderer = driveModeRenderer.ThrowIfNull(nameof(driveModeRenderer));
		m_trackMapRenderer = trackMapRenderer.ThrowIfNull(nameof(trackMapRenderer));
		m_steeringAngleRenderer = steeringAngleRenderer.ThrowIfNull(nameof(steeringAngleRenderer));
	}

	/// <inheritdoc/>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="overlay"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="canvas"/> is <c>null</c>.
	/// </exception>
	protected override void RenderOverlay(ITrackTopOverlay overlay, ICanvas canvas)
	{
		overlay.ThrowIfNull(nameof(overlay));
		canvas.ThrowIfNull(nameof(canvas));

		RectangleF deviceClipBound = canvas.GetDeviceClipBounds();

		// All regions are given in 493 by 81 design units and multiplied by a single uniform
		// scale, so the panel keeps its aspect ratio. For example, a 986 by 200 clip gives a scale
		// of min(2, 2.47), which is 2.
		float scale = Math.Min(deviceClipBound.Width / s_width, deviceClipBound.Height / s_height);

		// TrackMap
		canvas.Save();

		// Each child reads its size from this clip. The canvas is not translated, so children must
		// use the clip location themselves.
		RectangleF trackMapRegion = new(0, 0, 78 * scale, 78 * scale);
		canvas.ClipRect(trackMapRegion);
		m_trackMapRenderer.Render(overlay.TrackMapOverlay, canvas);

		canvas.Restore();

		// LapTime indicator
		canvas.Save();

		RectangleF lapTimeRegion = new(79 * scale, 3 * scale, 80 * scale, 35 * scale);
		canvas.ClipRect(lapTimeRegion);
		m_lapTimeRenderer.Render(overlay.LapTime, canvas);

		canvas.Restore();

		// TimeDelta Textual indicator
		canvas.Save();

		// This region overlaps the lap-time region between y 29 and y 38. Lap time is drawn first,
		// so the delta text paints over it.
		RectangleF deltaRegion = new(79 * scale, 29 * scale, 68 * scale, 26 * scale);
		canvas.ClipRect(deltaRegion);
		m_timeDeltaTextualRenderer.Render(overlay.TimeDeltaOverlay, canvas);

		canvas.Restore();

		// TimeDelta Indicator
		canvas.Save();

		// A thin strip 2 units high across the full panel width. It is drawn from the same
		// TimeDeltaOverlay as the text.
		RectangleF indicatorBounds = new(0, 0, 493 * scale, 2 * scale);
		canvas.ClipRect(indicatorBounds);
		m_timeDeltaIndicatorRenderer.Render(overlay.TimeDeltaOverlay, canvas);

		canvas.Restore();

		// Speed indicator
		canvas.Save();

		// This region is 83 units high, which extends past the 81-unit panel height; the outer
		// clip limits what shows.
		RectangleF speedBounds = new(198 * scale, 0, 103 * scale, 83 * scale);
		canvas.ClipRect(speedBounds);
		m_vehicleSpeedRenderer.Render(overlay.VehicleSpeedOverlay, canvas);

		canvas.Restore();

		// ActiveHandling - StabilityControl
		canvas.Save();

		RectangleF active_handlingBounds = new(312 * scale, 12 * scale, 22 * scale, 22 * scale);
		canvas.ClipRect(active_handlingBounds);
		m_activeHandlingRenderer.Render(overlay.ActiveHandlingOverlay, canvas);

		canvas.Restore();

		// PerformanceTractionMode
		canvas.Save();

		RectangleF performanceTractionModeBounds = new(340 * scale, 11 * scale, 22 * scale, 22 * scale);
		canvas.ClipRect(performanceTractionModeBounds);
		m_performanceTractionModeRenderer.Render(overlay.PerformanceTractionModeOverlay, canvas);

		canvas.Restore();

		// DriveMode
		canvas.Save();

		RectangleF driveModeBounds = new(368 * scale, 11 * scale, 22 * scale, 22 * scale);
		canvas.ClipRect(driveModeBounds);
		m_driveModeRenderer.Render(overlay.DriveModeOverlay, canvas);

		canvas.Restore();

		// SteeringWheel
		canvas.Save();

		RectangleF steeringWheelRegion = new(401 * scale, 10 * scale, 90 * scale, 46 * scale);
		canvas.ClipRect(steeringWheelRegion);
		m_steeringAngleRenderer.Render(overlay.SteeringAngleOverlay, canvas);

		canvas.Restore();
	}
}
