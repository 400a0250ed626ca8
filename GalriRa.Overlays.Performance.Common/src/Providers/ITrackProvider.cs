namespace GalriRa.Overlays.Performance.Common.Providers;

/// <summary>
/// Abstraction over a track provider.
/// </summary>
public interface ITrackProvider
{
	/// <summary>
	/// Tries to get the <see cref="ITrack"/> instance for the target <see cref="IOuting"/>.
	/// </summary>
	/// <param name="outing">The target <see cref="IOuting"/> instance</param>
	/// <returns>
	/// Tuple containing a value indicating if the value was got and the <see cref="ITrack"/>
	/// instance.
	/// </returns>
	(bool Success, ITrack? Track) TryGetTrackFor(IOuting outing);
}
