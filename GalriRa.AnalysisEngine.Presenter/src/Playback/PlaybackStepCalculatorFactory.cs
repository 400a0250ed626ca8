/*
 * Signature that builds an IPlaybackStepCalculator from a timer interval.
 */
namespace GalriRa.AnalysisEngine.Presenter.Playback;

public delegate IPlaybackStepCalculator PlaybackStepCalculatorFactory(TimeSpan timerInterval);
