/*
 * Signature that builds an IPlaybackPositionCalculator from a playback duration.
 */
namespace GalriRa.AnalysisEngine.Presenter.Playback;

public delegate IPlaybackPositionCalculator PlaybackPositionCalculatorFactory(
	TimeSpan duration
);
