/*
 * Adapts a VideoPlayer control to IPlayable. Reads come from fields cached under a lock, and
 * commands go to the player through the dispatcher's CallOrInvoke or InvokeAsync. The constructor
 * subscribes to the player's position, state and rate events, then reads their current values.
 * Each handler refreshes its cached field before re-raising the event. After disposal the player
 * reference is null, so every command becomes a no-op and the cached values stay frozen.
 */
using GalriRa.UI.Video.Controls;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Threading;
using System;

namespace GalriRa.UI.Video;

public class VideoPlayerPlayable : IPlayable
{
    public VideoPlayerPlayable(VideoPlayer videoPlayer, IDispatcher dispatcher)
    {
        m_videoPlayer = videoPlayer.ThrowIfNull(nameof(videoPlayer));
        m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
        // Subscribing before reading the initial value means a change raised in between is not
        // lost, since the later read returns that value or a newer one.
        m_videoPlayer.PositionChanged += VideoPlayer_PositionChanged;
        m_position = m_videoPlayer.Position;
        m_videoPlayer.StateChanged += VideoPlayer_StateChanged;
        m_state = m_videoPlayer.State;
        m_videoPlayer.RateChanged += VideoPlayer_RateChanged;
        m_rate = m_videoPlayer.Rate;
        // Duration is read once here and never refreshed.
        Duration = m_videoPlayer.Duration;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated calls do nothing, and a call with disposing false does nothing
        // either.
        if (!m_isDisposed && disposing)
        {
            m_isDisposed = true;
            m_videoPlayer.PositionChanged -= VideoPlayer_PositionChanged;
            m_videoPlayer.StateChanged -= VideoPlayer_StateChanged;
            m_videoPlayer.RateChanged -= VideoPlayer_RateChanged;
            // Nulling the reference is what turns later commands into no-ops.
            m_videoPlayer = null;
        }
    }

    public IEnumerable<PlaybackRate> SupportedRates => VideoPlayer.SupportedRates;

    public TimeSpan Position
    {
        get { lock (m_lock) { return m_position; } }
    }

    public TimeSpan Duration { get; }

    public PlaybackState State
    {
        get { lock (m_lock) { return m_state; } }
    }

    public PlaybackRate Rate
    {
        get { lock (m_lock) { return m_rate; } }
        set
        {
            // The setter leaves m_rate alone; the cached rate changes only when the player raises
            // RateChanged.
            m_dispatcher.CallOrInvoke(() =>
            {
                // A local copy makes the null check and the assignment use the same reference.
                var videoPlayer = m_videoPlayer;
                if (videoPlayer != null)
                {
                    videoPlayer.Rate = value;
                }
            });
        }
    }

    internal VideoPlayer? VideoPlayer => m_videoPlayer;

    public void SetDriver(IPlayable driver)
    {
        // A driver that is not a VideoPlayerPlayable, or one already disposed, passes null to the
        // player.
        var driverVideoPlayer = (driver as VideoPlayerPlayable)?.m_videoPlayer;
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.SetDriver(driverVideoPlayer));
    }

    public void Pause()
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Pause());
    }

    public void Pause(TimeSpan targetTime)
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Pause(targetTime));
    }

    public void Play()
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Play());
    }

    public void Seek(TimeSpan time)
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Seek(time));
    }

    public Task SeekAsync(TimeSpan time)
    {
        // When disposed, a completed task is returned so awaiting callers still finish.
        return m_dispatcher.InvokeAsync(() => m_videoPlayer?.SeekAsync(time) ?? Task.CompletedTask);
    }

    public void Step(TimeSpan time)
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Step(time));
    }

    public void Stop()
    {
        m_dispatcher.CallOrInvoke(() => m_videoPlayer?.Stop());
    }

    public void UpdateAndRun(Action work)
    {
        work.ThrowIfNull(nameof(work));
        // Update runs before work, and neither runs once disposed.
        m_dispatcher.CallOrInvoke(() =>
        {
            var videoPlayer = m_videoPlayer;
            if (videoPlayer != null)
            {
                videoPlayer.Update();
                work();
            }
        });
    }

    private void VideoPlayer_PositionChanged(object? sender, ValueEventArgs<PositionChangedEventArgsValue> e)
    {
        lock (m_lock) { m_position = e.Value.Position; }
        // The re-raised event keeps the player's sender, not this wrapper.
        PositionChanged?.Invoke(sender, e);
    }

    private void VideoPlayer_StateChanged(object? sender, ValueEventArgs<PlaybackState> e)
    {
        lock (m_lock) { m_state = e.Value; }
        StateChanged?.Invoke(sender, e);
    }

    private void VideoPlayer_RateChanged(object? sender, ValueEventArgs<PlaybackRate> e)
    {
        lock (m_lock) { m_rate = e.Value; }
        RateChanged?.Invoke(sender, e);
    }

    public event EventHandler<ValueEventArgs<PositionChangedEventArgsValue>>? PositionChanged;

    public event EventHandler<ValueEventArgs<PlaybackState>>? StateChanged;

    public event EventHandler<ValueEventArgs<PlaybackRate>>? RateChanged;

    VideoPlayer? m_videoPlayer;
    bool m_isDisposed;
    TimeSpan m_position;
    PlaybackState m_state;
    PlaybackRate m_rate;
    readonly object m_lock = new object();
    readonly IDispatcher m_dispatcher;
}
