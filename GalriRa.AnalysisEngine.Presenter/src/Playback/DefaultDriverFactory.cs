/*
 * Builds an IDefaultDriver from a duration and supported playback rates.
 */
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public delegate IDefaultDriver DefaultDriverFactory(
	TimeSpan duration,
	IEnumerable<PlaybackRate> supportedRates
);
