using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Providers.Outing;
using Autofac;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Playback;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.Playback
{
    /// <summary>
    /// View model for the playback driver (Qualefen.Playback.IPlayable)
    /// </summary>
    public class PlaybackController : PlaybackControllerBase
    {
        private readonly IDispatcher m_dispatcher;

        /// <summary>
        /// Initializes a new instance of <see cref="PlaybackController"/>.
        /// </summary>
        /// <param name="dispatcher">The dispatcher on which work is run.</param>
        /// <param name="outingDataSpan">The range of times across entire outing.</param>
        /// <param name="duration">The total length of the drive.</param>
        /// <param name="supportedRates">The available rates for the playback driver.</param>
        /// <param name="defaultDriverFactory">The factory to use for creating instances of <see cref="IDriver"/>.</param>
        /// <param name="lifecycleService">The service through which lifecycle events will be signalled.</param>
        /// <param name="pauseDelay">The amount of delay imposed when pausing subscription to content while seeking.</param>
        [Obsolete("ViewModels should only be created through Autofac")]
        public PlaybackController(IDispatcher dispatcher, IOutingDataSpan outingDataSpan, TimeSpan duration, IEnumerable<PlaybackRate> supportedRates, DefaultDriverFactory defaultDriverFactory, ILifecycleService lifecycleService, TimeSpan? pauseDelay = null)
            : base(outingDataSpan, duration, supportedRates, defaultDriverFactory, lifecycleService, pauseDelay)
        {
            // The dispatcher is checked for null only after the base constructor has run with the
            // other arguments.
            m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
        }

        /// <inheritdoc />
        protected override void CallOrInvoke(System.Action work)
        {
            // Null work is rejected here before it reaches the dispatcher, so the argument error
            // is raised at the caller.
            work.ThrowIfNull(nameof(work));
            // CallOrInvoke is presumably run directly when already on the dispatcher's thread and
            // queued otherwise, which avoids blocking when called from the dispatcher itself.
            m_dispatcher.CallOrInvoke(work);
        }
    }
}
