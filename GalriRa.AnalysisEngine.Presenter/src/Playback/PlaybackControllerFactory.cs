/*
 * Builds an IPlaybackController for an outing data span, a duration and supported rates;
 * pauseDelay defaults to null.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public delegate IPlaybackController PlaybackControllerFactory(IOutingDataSpan outingDataSpan, TimeSpan duration,
	IEnumerable<PlaybackRate> supportedRates, TimeSpan? pauseDelay = null);
