using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public interface IPlaybackStepCalculator
{
	/// <summary>
	/// Gets the real-time interval between ticks.
	/// </summary>
	TimeSpan RealTimeInterval { get; }

	/// <summary>
	/// Converts the fixed real-time tick interval into the drive-time interval covered at the given
	/// rate.
	/// </summary>
	TimeSpan CalculateAbsoluteInterval(PlaybackRate rate);
}
