/*
 * Keeps a Windows MediaPlayer's timeline offset in step with a position map, so the position shown
 * equals the map's conversion of the raw player position. Playing, Pausing and Seeking each start
 * a polling loop on the task runner with a token source from the cancellation synchronizer. The
 * playing loop runs until cancelled, while the other loops stop once the position has held still.
 * Every loop reads the timeline controller position each 50 ms and, when it changed, writes a new
 * offset. Disposal disposes the synchronizer and sets the offset back to zero.
 */
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Threading;
using System.Runtime.Versioning;
using Windows.Media.Playback;

namespace GalriRa.UI.Video;

[SupportedOSPlatform("windows10.0.14393.0")]
public class MediaPlayerSyncController : DisposableBase, IMediaPlayerSyncController
{
    public MediaPlayerSyncController(MediaPlayer mediaPlayer, IVideoPlayerPositionMap positionMap,
        ITaskRunner taskRunner, ICancellationSynchronizer cancellationSynchronizer)
    {
        m_mediaPlayer = mediaPlayer.ThrowIfNull("mediaPlayer");
        PositionMap = positionMap.ThrowIfNull("positionMap");
        m_cancellationSynchronizer = cancellationSynchronizer.ThrowIfNull("cancellationSynchronizer");
        m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));
    }

    protected override void DisposeOnce()
    {
        m_cancellationSynchronizer.Dispose();
        ResetOffset();
    }

    public IVideoPlayerPositionMap PositionMap { get; }

    public void Playing()
    {
        var cancellationTokenSource = m_cancellationSynchronizer.CancelAndCreate();
        m_taskRunner.RunSilently(() => KeepApplyingOffsetAsync(cancellationTokenSource.Token));
    }

    public void Pausing()
    {
        var cancellationTokenSource = m_cancellationSynchronizer.CancelAndCreate();
        m_taskRunner.RunSilently(() => KeepApplyingOffsetUntilQuiescenceAsync(cancellationTokenSource.Token));
    }

    public void Seeking(bool playing)
    {
        // While playing, nothing is restarted or reset; a loop started by Playing, if any, sees
        // the new position on its next poll.
        if (playing) { return; }
        var cancellationTokenSource = m_cancellationSynchronizer.CancelAndCreate();
        // Clearing the offset first keeps the offset computed for the old position off the new one
        // until the loop recomputes it.
        ResetOffset();
        m_taskRunner.RunSilently(() => KeepApplyingOffsetUntilQuiescenceAsync(cancellationTokenSource.Token));
    }

    private TimeSpan? TryGetPlayerPosition()
    {
        var timelineController = m_mediaPlayer.TimelineController;
        // With no timeline controller there is no position, and the loops skip that poll instead
        // of failing.
        if (timelineController == null) { return null; }
        return timelineController.Position;
    }

    private async Task ApplyOffsetAsync(TimeSpan playerPosition, CancellationToken cancellationToken)
    {
        // The offset is the mapped position minus the raw one: a player position of 10 s mapped to
        // 12 s gives an offset of 2 s. The cancellation check after the await keeps a superseded
        // loop from writing its late result.
        var mappedPosition = await PositionMap.ConvertPlayerPositionToVideoPositionAsync(playerPosition, cancellationToken).ConfigureAwait(false);
        cancellationToken.ThrowIfCancellationRequested();
        m_mediaPlayer.TimelineControllerPositionOffset = mappedPosition - playerPosition;
    }

    private void ResetOffset()
    {
        m_mediaPlayer.TimelineControllerPositionOffset = TimeSpan.Zero;
    }

    private async Task KeepApplyingOffsetAsync(CancellationToken cancellationToken)
    {
        try
        {
            // MaxValue acts as a sentinel that no real position equals, so the first reading
            // always applies an offset.
            var prevPosition = TimeSpan.MaxValue;
            while (true)
            {
                var newPosition = TryGetPlayerPosition();
                if (newPosition.HasValue)
                {
                    var value = newPosition.GetValueOrDefault();
                    if (prevPosition != value)
                    {
                        prevPosition = value;
                        await ApplyOffsetAsync(value, cancellationToken).ConfigureAwait(false);
                    }
                }
                // On cancellation Task.Delay throws TaskCanceledException, which derives from
                // OperationCanceledException, so the catch below ends the loop quietly.
                await Task.Delay(s_updateInterval, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) { }
    }

    private async Task KeepApplyingOffsetUntilQuiescenceAsync(CancellationToken cancellationToken)
    {
        try
        {
            var prevPosition = TimeSpan.MaxValue;
            var end = DateTime.MaxValue;
            // end stays MaxValue while the position keeps changing; the first unchanged poll sets
            // a 1000 ms deadline, and any later change clears it. If the position stops at 5 s,
            // the loop ends about one second later, after some 20 unchanged polls.
            while (end == DateTime.MaxValue || DateTime.UtcNow < end)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var newPosition = TryGetPlayerPosition();
                if (newPosition.HasValue)
                {
                    var value = newPosition.GetValueOrDefault();
                    if (prevPosition != value)
                    {
                        prevPosition = value;
                        await ApplyOffsetAsync(value, cancellationToken).ConfigureAwait(false);
                        end = DateTime.MaxValue;
                    }
                    else if (end == DateTime.MaxValue)
                    {
                        end = DateTime.UtcNow + s_quiescenceTimeout;
                    }
                }
                await Task.Delay(s_updateInterval, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) { }
    }

    private readonly MediaPlayer m_mediaPlayer;
    private readonly ITaskRunner m_taskRunner;
    private readonly ICancellationSynchronizer m_cancellationSynchronizer;

    private static readonly TimeSpan s_updateInterval = TimeSpan.FromMilliseconds(50);
    private static readonly TimeSpan s_quiescenceTimeout = TimeSpan.FromMilliseconds(1000);
}
