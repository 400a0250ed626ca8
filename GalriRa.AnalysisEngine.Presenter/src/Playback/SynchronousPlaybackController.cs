/*
 * Specializes the playback controller so that everything runs on the calling thread. Event-driven
 * work runs inline. Position updates seek each playable with its blocking Seek and return a
 * completed task. This override skips the interruption counter, so playing playables are not
 * paused around the seek.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Playback;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

public class SynchronousPlaybackController : PlaybackControllerBase
{
    [Obsolete("ViewModels should only be created through Autofac")]
    public SynchronousPlaybackController(IOutingDataSpan outingDataSpan, TimeSpan duration, IEnumerable<PlaybackRate> supportedRates, DefaultDriverFactory defaultDriverFactory, ILifecycleService lifecycleService, TimeSpan? pauseDelay = null)
        : base(outingDataSpan, duration, supportedRates, defaultDriverFactory, lifecycleService, pauseDelay)
    {
    }
    /// <summary>
    /// Runs the work inline before returning, so driver and span events act immediately on whatever
    /// thread raised them.
    /// </summary>
    protected override void CallOrInvoke(Action work)
    {
        work.ThrowIfNull(nameof(work));

        work();
    }
    protected override Task UpdatePlayablesPositionsSyncAndCompleteAsync(TimeSpan position, bool skipDriver)
    {
        // Each playable finishes its synchronous Seek before the next one starts, so every seek is
        // done when the returned task is handed back.
        PerformOnAllConcurrently(playable =>
        {
            playable.Seek(position);
        }, skipDriver);

        return Task.CompletedTask;
    }
}
