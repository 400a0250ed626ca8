/*
 * Contract that computes a playback position from a step, the current position and, in one
 * overload, a playback rate.
 */
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public interface IPlaybackPositionCalculator
{
	TimeSpan CalculatePosition(
		TimeSpan step,
		TimeSpan currentPosition
	);

	TimeSpan CalculatePosition(
		TimeSpan step,
		TimeSpan currentPosition,
		PlaybackRate rate
	);
}
