namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// A track map overlay.
/// </summary>
public class TrackMapOverlay : MultiChannelOverlay, ITrackMapOverlay
{
	/// <summary>
	/// The <see cref="ITrackProvider"/> instance.
	/// </summary>
	private readonly ITrackProvider m_trackProvider;

	/// <summary>
	/// The <see cref="GpsPoint2DRadiansFactory"/> instance.
	/// </summary>
	private readonly GpsPoint2DRadiansFactory m_gpsPointFactory;

	/// <summary>
	/// The <see cref="ICircularAreaCalculator"/> instance.
	/// </summary>
	private readonly ICircularAreaCalculator m_circularAreaCalculator;

	/// <summary>
	/// The <see cref="IPrimaryTimeRegionProvider"/> instance.
	/// </summary>
	private readonly IPrimaryTimeRegionProvider m_primaryTimeRegionProvider;

	/// <summary>
	/// The <see cref="ILogger"/> instance.
	/// </summary>
	private readonly Lazy<ILogger> m_logger;

	/// <summary>
	/// Tracks if this instance is disposed or not.
	/// </summary>
	private bool m_isDisposed;

	/// <summary>
	/// Primary outing concrete <see cref="ITimeRegionCollection"/> instance.
	/// </summary>
	private ITimeRegionCollection? m_primaryTimeRegions;

	/// <summary>
	/// Reference outing concrete <see cref="ITimeRegionCollection"/> instance.
	/// </summary>
	private ITimeRegionCollection? m_referenceTimeRegions;

	/// <summary>
	/// The primary outing <see cref="IOverlayPlaybackContext"/> instance.
	/// </summary>
	private IOverlayPlaybackContext? m_primaryContext;

	/// <summary>
	/// The reference outing <see cref="IOverlayPlaybackContext"/> instance.
	/// </summary>
	private IOverlayPlaybackContext? m_referenceContext;

	/// <inheritdoc cref="TrackMapOverlay"/>
	public TrackMapOverlay(
		ITrackProvider trackProvider,
		GpsPoint2DRadiansFactory gpsPointFactory,
		ICircularAreaCalculator circularAreaCalculator,
		IPrimaryTimeRegionProvider primaryTimeRegionProvider,
		Lazy<ILogger> logger,
		IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider)
		: base(
			new[] {
				ChannelTags.PrimaryRegionProgress.Value,
				ChannelTags.GpsLatitude.Value,
				ChannelTags.GpsLongitude.Value
			},
			overlaysUnitSchemeProvider,
			OverlayTags.TrackMap,
			OverlayDataSource.Both)
	{
		m_trackProvider = trackProvider.ThrowIfNull(nameof(trackProvider));
		m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
		m_circularAreaCalculator = circularAreaCalculator.ThrowIfNull(nameof(circularAreaCalculator));
		m_primaryTimeRegionProvider = primaryTimeRegionProvider.ThrowIfNull(nameof(primaryTimeRegionProvider));
		m_logger = logger.ThrowIfNull(nameof(logger));

		// Start at 0,0 so that a single latitude or longitude update can be merged into a point
		// before the other coordinate has arrived.
		Position = new GpsPoint2D(0.0, 0.0);
		ReferencePosition = new GpsPoint2D(0.0, 0.0);
	}

	#region ITrackMapOverlay Implementation

	/// <inheritdoc/>
	public double? Progress { get; private set; }

	/// <inheritdoc/>
	public double? ReferenceProgress { get; private set; }

	/// <inheritdoc/>
	public IEnumerable<IEnumerable<IGpsPoint2D>>? TrackMapPoints { get; private set; }

	/// <inheritdoc/>
	public CircularArea? CircularArea { get; private set; }

	///<inheritdoc/>
	protected override bool OnNewChannelValue(
		string channelTag,
		OverlayValue? value,
		bool isDatum)
	{
		// A missing value becomes NaN. Because NaN never compares equal, a run of missing samples
		// reports a change every time.
		double floatValue = value.HasValue ? value.Value.Value : double.NaN;
		// Datum values feed the reference lap's state and base values feed the primary lap's, over
		// the same three channel tags.
		if (isDatum)
		{
			// Comparing the nullable progress with a double is lifted, so the first value always
			// differs from the initial null.
			if (channelTag == ChannelTags.PrimaryRegionProgress.Value && floatValue != ReferenceProgress)
			{
				ReferenceProgress = floatValue;
				return true;
			}

			if ((channelTag == ChannelTags.GpsLatitude.Value && floatValue != ReferencePosition.Latitude)
				|| (channelTag == ChannelTags.GpsLongitude.Value && floatValue != ReferencePosition.Longitude))
			{
				// Latitude and longitude arrive as separate channel updates, so only the incoming
				// coordinate is replaced and the other is kept.
				ReferencePosition = channelTag == ChannelTags.GpsLatitude.Value
					? new GpsPoint2D(floatValue, ReferencePosition.Longitude)
					: new GpsPoint2D(ReferencePosition.Latitude, floatValue);

				return true;
			}

			return false;
		}
		else
		{
			if (channelTag == ChannelTags.PrimaryRegionProgress.Value && floatValue != Progress)
			{
				Progress = floatValue;
				return true;
			}

			if ((channelTag == ChannelTags.GpsLatitude.Value && floatValue != Position.Latitude)
				|| (channelTag == ChannelTags.GpsLongitude.Value && floatValue != Position.Longitude))
			{
				Position = channelTag == ChannelTags.GpsLatitude.Value
					? new GpsPoint2D(floatValue, Position.Longitude)
					: new GpsPoint2D(Position.Latitude, floatValue);

				return true;
			}

			return false;
		}
	}

	/// <inheritdoc/>
	public bool IsCircuitTrack { get; private set; }

	/// <inheritdoc/>
	public IGpsPoint2D Position { get; private set; }

	/// <inheritdoc/>
	public IGpsPoint2D ReferencePosition { get; private set; }

	/// <inheritdoc/>
	public bool IsOffTrack { get; private set; } = true;

	/// <inheritdoc/>
	public bool ReferenceIsOffTrack { get; private set; } = true;

	/// <inheritdoc/>
	public override void Connect(IOverlayDataProviderRepository providerRepository)
	{
		providerRepository.ThrowIfNull(nameof(providerRepository));

		base.Connect(providerRepository);

		m_primaryContext = providerRepository.GetContext(false);
		m_referenceContext = providerRepository.GetContext(true);

		// Blocks until the time regions are calculated and both cursor handlers are attached, so
		// the off-track state is ready before the track map below is built.
		SubscribeCursorsAsync().Wait();

		if (Context?.Outing is not IOuting outing)
		{
			return;
		}

		// Only a circuit outing type counts as a circuit; any other type tag leaves this false.
		IsCircuitTrack = outing.TypeTag == (OutingTypeTag)"com.qualefen.outingtype.circuit";

		(bool got, ITrack? track) = m_trackProvider.TryGetTrackFor(outing);
		// When no track is found, TrackMapPoints and CircularArea stay null. Cursor subscriptions
		// made above remain in place.
		if (!got)
		{
			// Not a track we can render.
			return;
		}

		// Capacity is the segment count, though segments without points are dropped below.
		var mapPointsBuffer = new List<List<IGpsPoint2D>>(
			track!.TrackDefinition!.Value.Segments.Count);

		foreach (ITrackSegment? segments in track.TrackDefinition.Value.Segments)
		{
			var segmentPointsBuffer = new List<IGpsPoint2D>(segments.Points.Count);
			foreach (ITrackPoint? point in segments.Points)
			{
				segmentPointsBuffer.Add(ToGpsPoint2D(point.GpsPoint));
			}

			// If we didn't add any points don't add the whole collection.
			if (segmentPointsBuffer.Count > 0)
			{
				mapPointsBuffer.Add(segmentPointsBuffer);
			}
		}

		// The circular area is computed only when at least one segment has points, so both
		// properties are either set together or both left null.
		if (mapPointsBuffer.Count > 0)
		{
			TrackMapPoints = mapPointsBuffer;
			CircularArea = m_circularAreaCalculator.Calculate(track);
		}
	}

	/// <inheritdoc/>
	public override void Disconnect()
	{
		base.Disconnect();
		// Runs after base disconnection; unsubscribing is harmless if nothing was attached.
		UnsubscribeCursors();
	}

	/// <summary>
	/// Handles whenever the reference cursor changes.
	/// </summary>
	/// <param name="sender">The object which raised this event.</param>
	/// <param name="e">The new and old cursor value.</param>
	private void ReferenceCursor_ValueChanged(object? sender, ValueChangedEventArgs<TimeSpan> e)
	{
		// Regions may still be null if calculation failed, in which case the reference lap always
		// reads as off track.
		ReferenceIsOffTrack = GetIsOffTrack(m_referenceTimeRegions, e.NewValue);
	}

	/// <summary>
	/// Handles whenever the primary cursor changes.
	/// </summary>
	/// <param name="sender">The object which raised this event.</param>
	/// <param name="e">The new and old cursor value.</param>
	private void PrimaryCursor_ValueChanged(object? sender, ValueChangedEventArgs<TimeSpan> e)
	{
		IsOffTrack = GetIsOffTrack(m_primaryTimeRegions, e.NewValue);
	}

	/// <summary>
	/// Gets if cursor is within on-track or off-track time region.
	/// </summary>
	/// <param name="collection">
	/// The <see cref="ITimeRegionCollection"/> containing information to compare.
	/// </param>
	/// <param name="cursor">Cursor to compare</param>
	/// <returns>True if off track, else false for on track.</returns>
	private static bool GetIsOffTrack(ITimeRegionCollection? collection, TimeSpan cursor)
	{
		// A null collection, an empty one, or a cursor outside every region all count as off
		// track.
		if (collection is not null)
		{
			foreach (ITimeRegion region in collection)
			{
				// We're inside this region.
				if (region.IsWithinRange(cursor))
				{
					// The first region containing the cursor decides the result, so overlapping
					// regions resolve in collection order.
					if (region.Type == TimeRegionType.OffTrack)
					{
						return true;
					}
					else
					{
						// Only one region the cursor can be in at a time.
						return false;
					}
				}
			}
		}

		// No matching region, we're off track.
		return true;
	}

	/// <summary>
	/// Converts a <see cref="IGpsPoint"/> to a <see cref="IGpsPoint2D"/>.
	/// </summary>
	/// <param name="gpsPoint">Value to convert</param>
	/// <returns>Converted value</returns>
	private IGpsPoint2D ToGpsPoint2D(IGpsPoint gpsPoint)
	{
		return m_gpsPointFactory(gpsPoint.Latitude, gpsPoint.Longitude);
	}

	/// <summary>
	/// Subscribes to cursors for the primary and reference outing, 
	/// creating new <see cref="ITimeRegionCollection"/> instances in the process.
	/// </summary>
	private async Task SubscribeCursorsAsync()
	{
		// Copied to a local so that a later reassignment of the field does not affect this run.
		IOverlayPlaybackContext? primaryContext = m_primaryContext;

		if (primaryContext is not null) // We only need a primary outing to create time regions from
		{
			try
			{
				IOuting? outing = primaryContext.Outing;

				if (outing is not null)
				{
					// ConfigureAwait(false) lets the blocking Wait in Connect finish without
					// needing the caller's synchronisation context.
					m_primaryTimeRegions = await m_primaryTimeRegionProvider
						.CalculateAync(outing)
						.ConfigureAwait(false);
				}
			}
			catch (PrimaryTimeRegionProviderException)
			{
				m_logger.Value.Log(
						LogSeverity.Warning,
						"Unable to calculate primary time regions, probably no track / unknown track on the primary outing.",
						nameof(SubscribeCursorsAsync)
						);
			}
			catch (Exception ex)
			{
				m_logger.Value.LogException(ex);
			}

			// Attached even when the calculation failed, so the cursor still drives IsOffTrack,
			// which then stays true.
			primaryContext.Cursor.ValueChanged += PrimaryCursor_ValueChanged;
		}

		IOverlayPlaybackContext? referenceContext = m_referenceContext;
		if (referenceContext is not null)
		{
			try
			{
				IOuting? outing = referenceContext.Outing;

				if (outing is not null)
				{
					// The reference outing uses the same provider as the primary outing.
					m_referenceTimeRegions = await m_primaryTimeRegionProvider
						.CalculateAync(outing)
						.ConfigureAwait(false);
				}
			}
			catch (PrimaryTimeRegionProviderException)
			{
				m_logger.Value.Log(
						LogSeverity.Warning,
						"Unable to calculate primary time regions, probably no track / unknown track on the reference  outing.",
						nameof(SubscribeCursorsAsync)
						);
			}
			catch (Exception ex)
			{
				m_logger.Value.LogException(ex);
			}

			referenceContext.Cursor.ValueChanged += ReferenceCursor_ValueChanged;
		}
	}

	/// <summary>
	/// Unsubscribes to <see cref="PrimaryCursor_ValueChanged"/> and
	/// <see cref="ReferenceCursor_ValueChanged"/>.
	/// </summary>
	private void UnsubscribeCursors()
	{
		if (m_primaryContext is not null)
		{
			m_primaryContext.Cursor.ValueChanged -= PrimaryCursor_ValueChanged;
		}

		if (m_referenceContext is not null)
		{
			m_referenceContext.Cursor.ValueChanged -= ReferenceCursor_ValueChanged;
		}
	}

	/// <summary>
	/// Forwards to cleanup the object.
	/// </summary>
	/// <param name="disposing">Disposing value, not finalizing</param>
	protected override void Dispose(bool disposing)
	{
		// Base cleanup always runs. The flag guards only this class's unsubscribe, so repeated
		// Dispose calls detach the handlers once.
		base.Dispose(disposing);

		if (!m_isDisposed && disposing)
		{
			m_isDisposed = true;

			UnsubscribeCursors();
		}
	}
	#endregion ITrackMapOverlay Implementation
}
