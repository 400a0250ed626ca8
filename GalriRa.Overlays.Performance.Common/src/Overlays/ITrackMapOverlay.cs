namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// Abstraction over a track map position overlay.
/// </summary>
public interface ITrackMapOverlay : IOverlay
{
	/// <summary>
	/// Primary progress around the current track.
	/// </summary>
	double? Progress { get; }

	/// <summary>
	/// Datum progress around the current track.
	/// </summary>
	double? ReferenceProgress { get; }

	/// <summary>
	/// The <see cref="IEnumerable{T}"/> collection of <see cref="IGpsPoint2D"/> making up a
	/// track map shape.
	/// </summary>
	/// <remarks>
	/// This collection may be null, or an empty set if something about the current layout is not
	/// supported.
	/// </remarks>
	IEnumerable<IEnumerable<IGpsPoint2D>>? TrackMapPoints { get; }

	/// <summary>
	/// The surrounding <see cref="CircularArea"/> of the current track or null if something
	/// about the current layout is unsupported.
	/// </summary>
	CircularArea? CircularArea { get; }

	/// <summary>
	/// Is the current track a circuit track.
	/// </summary>
	bool IsCircuitTrack { get; }

	/// <summary>
	/// The primary <see cref="IGpsPoint2D"/> of the vehicle.
	/// </summary>
	IGpsPoint2D Position { get; }

	/// <summary>
	/// The datum <see cref="IGpsPoint2D"/> of the vehicle.
	/// </summary>
	IGpsPoint2D ReferencePosition { get; }

	/// <summary>
	/// Is the primary outing off the known track?
	/// </summary>
	bool IsOffTrack { get; }

	/// <summary>
	/// Is the reference outing off the known track?
	/// </summary>
	bool ReferenceIsOffTrack { get; }
}
