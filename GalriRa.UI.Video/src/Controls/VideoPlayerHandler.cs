/*
 * Connects a cross-platform VideoPlayer view to a Windows MediaPlayer shown in a
 * MediaPlayerElement. It turns the view's play, pause, stop, seek and volume requests into calls
 * on a MediaTimelineController, and reports status, position, duration, aspect ratio and errors
 * back to the view. Each handler owns a timeline controller, but when the view names a driver
 * player with a handler, it switches to that handler's controller and leaves the timeline to it.
 * For a MappedVideoPlayer the player is muted, and a sync controller built from the position map
 * is told of each transport change. Pausing without a driver steps the player one frame and aligns
 * the timeline to it; seeks delay that step and play requests queue behind it, while platform
 * callbacks are posted to the main thread and ignored once the handler has disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.Media.Playback;
using GalriRa.UI.Video.Platforms.Windows.Extensions;
using Autofac.Features.OwnedInstances;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Playback;
using Size = Microsoft.Maui.Graphics.Size;
using Windows.Media;

namespace GalriRa.UI.Video.Controls
{
    [SupportedOSPlatform("windows10.0.14393.0")]
    public class VideoPlayerHandler : ViewHandler<VideoPlayer, MediaPlayerElement>
    {
        /// <summary>
        /// The handler starts on its own timeline controller. m_ourTimelineController never
        /// changes, while m_timelineController later points at a driver's controller when one is
        /// bound. The factory is required and is checked for null here.
        /// </summary>
        public VideoPlayerHandler(MediaPlayerSyncControllerFactory syncControllerFactory) : base(s_propertyMapper)
        {
            m_ourTimelineController = new MediaTimelineController();
            m_timelineController = m_ourTimelineController;
            m_syncControllerFactory = syncControllerFactory.ThrowIfNull(nameof(syncControllerFactory));
        }

        protected override MediaPlayerElement CreatePlatformView()
        {
            // With a timeline controller attached, the player follows that controller, which is
            // why transport below acts on the controller and not on the player. Disabling the
            // command manager keeps the system media controls from driving the player directly.
            m_player = new MediaPlayer();
            m_player.TimelineController = m_ourTimelineController;
            m_player.CommandManager.IsEnabled = false;
            var playerElement = new MediaPlayerElement();
            playerElement.SetMediaPlayer(m_player);
            return m_playerElement = playerElement;
        }

        protected override void ConnectHandler(MediaPlayerElement platformView)
        {
            base.ConnectHandler(platformView);
            var player = m_player;
            var playbackSession = player.PlaybackSession;
            // Mapped players are always muted and never subscribe to VolumeChanged. Others get 0
            // when muted, otherwise the view's volume narrowed to float.
            m_isMapped = VirtualView is MappedVideoPlayer;
            if (m_isMapped)
            {
                player.IsMuted = true;
            }
            else
            {
                player.Volume = VirtualView.IsMuted ? 0.0 : (float)VirtualView.Volume;
            }
            player.CurrentStateChanged += MediaPlayer_CurrentStateChanged;
            player.MediaFailed += OnMediaFailed;
            playbackSession.NaturalVideoSizeChanged += Session_NaturalVideoSizeChanged;
            VirtualView.DriverChanged += OnDriverChanged;
            // Calling with a null value starts the handler with no driver, on its own timeline
            // controller, until DriverChanged reports one.
            OnDriverChanged(this, new ValueEventArgs<VideoPlayer>(null));
            VirtualView.UpdateStatus += OnUpdateStatus;
            VirtualView.PlayRequested += OnPlayRequested;
            VirtualView.PauseRequested += OnPauseRequested;
            VirtualView.PauseAtRequested += OnPauseAtRequested;
            VirtualView.StopRequested += OnStopRequested;
            VirtualView.SeekRequested += OnSeekRequested;
            if (!m_isMapped)
            {
                VirtualView.VolumeChanged += OnVolumeChanged;
            }
            VirtualView.Logger = DependencyService.Resolve<ILogger>();
            // Pushes the view's current settings to the new player. UpdatePositionMapAndSource
            // also loads the source, then plays or stops according to AutoPlay.
            UpdateAreTransportControlsEnabled();
            UpdatePositionMapAndSource();
        }

        protected override void DisconnectHandler(MediaPlayerElement platformView)
        {
            base.DisconnectHandler(platformView);
            var player = m_player;
            // A null player means there is nothing left to unhook.
            if (player is null) return;
            var playbackSession = player.PlaybackSession;
            VirtualView.DriverChanged -= OnDriverChanged;
            // Resetting the driver here runs while m_player is still live, because
            // OnDriverHandlerChanged assigns the player's timeline controller.
            OnDriverChanged(this, new ValueEventArgs<VideoPlayer>(null));
            VirtualView.UpdateStatus -= OnUpdateStatus;
            VirtualView.PlayRequested -= OnPlayRequested;
            VirtualView.PauseRequested -= OnPauseRequested;
            VirtualView.PauseAtRequested -= OnPauseAtRequested;
            VirtualView.StopRequested -= OnStopRequested;
            VirtualView.SeekRequested -= OnSeekRequested;
            if (!m_isMapped)
            {
                VirtualView.VolumeChanged -= OnVolumeChanged;
            }
            m_playing = false;
            // Returning to NotReady lets a later connect report the duration again through
            // UpdateStatus.
            VirtualView.Status = VideoStatus.NotReady;
            player.CurrentStateChanged -= MediaPlayer_CurrentStateChanged;
            player.MediaFailed -= OnMediaFailed;
            playbackSession.NaturalVideoSizeChanged -= Session_NaturalVideoSizeChanged;
            player.Dispose();
            // Disposing the Owned wrapper releases the sync controller's scope; the field is then
            // cleared.
            m_syncController?.Dispose();
            m_syncController = null;
            // Clearing the URI makes a reconnect load the source again, since the source is only
            // reloaded when the URI differs. Clearing m_player makes pending main-thread
            // callbacks, resyncs and frame steps see a changed player and stop.
            m_sourceUri = null;
            m_player = null;
        }

        public override Size GetDesiredSize(double widthConstraint, double heightConstraint)
        {
            // The view adjusts both constraints in place, through ref, before the base measurement
            // sees them.
            VirtualView.LimitSizeToAspectRatio(ref widthConstraint, ref heightConstraint);
            return base.GetDesiredSize(widthConstraint, heightConstraint);
        }

        private void OnDriverChanged(object sender, ValueEventArgs<VideoPlayer> e)
        {
            // Moves the HandlerChanged subscription from the old driver to the new one, so the
            // switch below also reruns when the driver later gains or loses its handler.
            var previouslyBoundDriver = m_driver;
            if (previouslyBoundDriver is not null)
            {
                previouslyBoundDriver.HandlerChanged -= OnDriverHandlerChanged;
            }
            m_driver = e.Value;
            var currentlyBoundDriver = m_driver;
            if (currentlyBoundDriver is not null)
            {
                currentlyBoundDriver.HandlerChanged += OnDriverHandlerChanged;
            }
            OnDriverHandlerChanged(this, null);
        }

        private void OnDriverHandlerChanged(object sender, EventArgs e = null)
        {
            var player = m_player;
            // The driver is followed only once it has a handler, which must be a
            // VideoPlayerHandler because the cast throws otherwise. Without one, this handler uses
            // its own controller and takes playing as false.
            var driverHandler = (VideoPlayerHandler)m_driver?.Handler;
            var (newTimelineController, driverPlaying) =
                driverHandler is not null
                ? (driverHandler.m_ourTimelineController, driverHandler.m_playing)
                : (m_ourTimelineController, false);
            // Nothing happens if the controller is unchanged. On a switch, m_playing copies the
            // driver's state. The own controller is paused only when this handler leaves it (own
            // to driver); going from driver back to own does not resume it.
            if (m_timelineController != newTimelineController)
            {
                var runDetachedTimelineControllerPause = m_timelineController == m_ourTimelineController;
                m_timelineController = newTimelineController;
                m_playing = driverPlaying;
                player.TimelineController = newTimelineController;
                if (runDetachedTimelineControllerPause)
                {
                    m_ourTimelineController.Pause();
                }
            }
        }

        private void OnPlayRequested(object sender, EventArgs args)
        {
            // Repeated play requests are ignored. With a driver, only the flag, the sync
            // controller and the status change. While a step is in Post, the resume is queued and,
            // when it runs, checks again that playing is still wanted and no driver has been
            // bound.
            if (m_playing) return;
            m_playing = true;
            m_syncController?.Value.Playing();
            if (m_driver is null)
            {
                CallOrEnqueueWorkStalledByFrameStep(
                    () => { m_timelineController.Resume(); },
                    () => { if (m_playing && m_driver is null) m_timelineController.Resume(); });
            }
            UpdateStatus();
        }

        private void OnPauseRequested(object sender, EventArgs args)
        {
            // Without a driver, pausing stops the timeline and starts a one-frame step that is not
            // awaited. DoFrameStepAsync returns at once if a step is already pending.
            if (!m_playing) return;
            m_playing = false;
            m_syncController?.Value.Pausing();
            if (m_driver is null)
            {
                m_timelineController.Pause();
                _ = DoFrameStepAsync();
            }
            UpdateStatus();
        }

        private void OnPauseAtRequested(object sender, ValueEventArgs<TimeSpan> args)
        {
            OnPauseRequested(sender, null);
        }

        private void OnStopRequested(object sender, EventArgs args)
        {
            // Unlike pause, stop runs even when already stopped and starts no frame step. It
            // cancels a step still waiting in Pre and rewinds the timeline to zero.
            m_playing = false;
            m_syncController?.Value.Pausing();
            if (m_driver is null)
            {
                TryCancelFrameStep();
                m_timelineController.Pause();
                m_timelineController.Position = TimeSpan.Zero;
            }
            UpdateStatus();
        }

        private void OnSeekRequested(object sender, TimeSpan playerPosition)
        {
            // The sync controller learns whether playback was running at the seek. Each seek
            // pushes a pending frame step's start to 500 ms later: seeks at 100 ms and at 400 ms
            // delay the step until 900 ms. Mapped players also detach and reattach the timeline
            // controller.
            m_syncController?.Value.Seeking(m_playing);
            if (m_driver is null)
            {
                TryStallFrameStep();
                m_timelineController.Position = playerPosition;
            }
            if (m_isMapped)
            {
                InduceResyncWithTimelineController();
            }
        }

        private void OnUpdateStatus(object sender, EventArgs args)
        {
            UpdateStatus();
        }

        private void OnVolumeChanged(object sender, ValueChangedEventArgs<double> eventArgs)
        {
            var player = m_player;
            // Only subscribed for unmapped players, so a mapped player stays muted.
            player.Volume = (float)eventArgs.NewValue;
        }

        private void OnMediaFailed(MediaPlayer sender, MediaPlayerFailedEventArgs args)
        {
            // The handling is posted to the main thread, where a null m_player shows that the
            // handler disconnected meanwhile.
            args.ThrowIfNull(nameof(args));
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var player = m_player;
                if (player is null) return;
                var error = args.Error;
                var hresult = args.ExtendedErrorCode.HResult;
                // Decoding errors whose HRESULT is in s_overloadDecodingErrors are not reported;
                // the player is resynced with its timeline controller instead. A code that is in
                // both tables gets its fixed message only for the other error kinds.
                if (error == MediaPlayerError.DecodingError
                    && s_overloadDecodingErrors.Contains(hresult))
                {
                    InduceResyncWithTimelineController();
                    return;
                }
                var playbackError =
                    error switch
                    {
                        MediaPlayerError.Aborted => PlaybackError.IO,
                        MediaPlayerError.NetworkError => PlaybackError.MediaUnavailable,
                        MediaPlayerError.DecodingError => PlaybackError.MediaCorrupt,
                        MediaPlayerError.SourceNotSupported => PlaybackError.MediaUnsupported,
                        _ => PlaybackError.Unknown
                    };
                // Known HRESULTs get their fixed message. Any other code is reported formatted as
                // uppercase hex.
                if (s_commonVideoPlayerErrors.TryGetValue(hresult, out var messageText))
                {
                    VirtualView.OnRendererError(playbackError, messageText);
                }
                else
                {
                    VirtualView.OnRendererError(playbackError,
                        $"Unknown error with HRESULT: 0x{args.ExtendedErrorCode.HResult:X}, more information may be found at https://learn.microsoft.com/en-us/openspecs/windows_protocols/ms-erref/705fb797-2175-4a90-b5a3-3918024b10b8");
                }
            });
        }

        private void MediaPlayer_CurrentStateChanged(MediaPlayer sender, object args)
        {
            sender.ThrowIfNull(nameof(sender));
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var player = m_player;
                if (player is null) return;
                // Any state change marks the view as primed, then refreshes its status and
                // position from the session.
                VirtualView.SetIsPrimedFromRenderer(true);
                UpdateStatus();
            });
        }

        private void OnFrameStepCompleted(TimeSpan playerPosition)
        {
            // Sets the timeline 1 ms past the position the step reached; for example, 00:00:05.005
            // becomes 00:00:05.006.
            playerPosition += TimeSpan.FromMilliseconds(1);
            m_timelineController.Position = playerPosition;
        }

        private void Session_NaturalVideoSizeChanged(MediaPlaybackSession sender, object args)
        {
            MainThread.BeginInvokeOnMainThread(()=>
            {
                // A null ratio, meaning the height is still 0, is skipped.
                var aspectRatio = GetAspectRatio(sender);
                if (aspectRatio is not null)
                {
                    double aspectRatioValue = aspectRatio.GetValueOrDefault();
                    VirtualView.OnAspectRatioChanged(aspectRatioValue);
                }
            });
        }

        /// <summary>
        /// Mapper entries are static and receive the handler as IElementHandler, so they cast back
        /// before updating; any other handler type is ignored.
        /// </summary>
        private static void AreTransportControlsEnabled_PropertyChanged(IElementHandler handler, VideoPlayer VirtualView)
        {
            if (handler is VideoPlayerHandler _this)
            {
                _this.UpdateAreTransportControlsEnabled();
            }
        }

        private static void PositionMapAndSource_PropertyChanged(IElementHandler handler, VideoPlayer VirtualView)
        {
            if (handler is VideoPlayerHandler _this)
            {
                _this.UpdatePositionMapAndSource();
            }
        }

        protected void UpdateAreTransportControlsEnabled()
        {
            var playerElement = m_playerElement;
            // Skipped until CreatePlatformView has made the element.
            if (playerElement is not null)
            {
                playerElement.AreTransportControlsEnabled = VirtualView.AreTransportControlsEnabled;
            }
        }

        protected void UpdatePositionMapAndSource()
        {
            var player = m_player;
            if (player is null) return;
            // Only a MappedVideoPlayer supplies a position map. The sync controller is disposed
            // when there is no map, and replaced when the map is a different instance (compared by
            // reference), so it matches the current map and player.
            var positionMap = m_isMapped ? (VirtualView as MappedVideoPlayer).PositionMap : null;
            if (positionMap is null)
            {
                m_syncController?.Dispose();
                m_syncController = null;
            }
            else if (m_syncController?.Value.PositionMap != positionMap)
            {
                m_syncController?.Dispose();
                m_syncController = m_syncControllerFactory(player, positionMap);
            }
            // A source that yields no native URI while its own Source is set is reported as an
            // error. The player is then cleared as if the source were empty.
            var sourceUri = VirtualView.Source.ToNativeUri();
            if (sourceUri is null)
            {
                var uri = VirtualView.Source?.Source;
                if (uri is not null)
                {
                    VirtualView.OnRendererError(PlaybackError.Unknown,
                        "A NativeUri could not be created for the selected source.");
                }
            }
            // The player reloads only when the URI changes; Equals also handles both values being
            // null. After a load, AutoPlay triggers play (a no-op if m_playing is already true);
            // otherwise stop rewinds to zero.
            if (!Equals(sourceUri, m_sourceUri))
            {
                VirtualView.Status = VideoStatus.NotReady;
                m_sourceUri = sourceUri;
                if (m_sourceUri is not null)
                {
                    player.Source = MediaSource.CreateFromUri(m_sourceUri);
                }
                else
                {
                    player.Source = null;
                }
                if (VirtualView.AutoPlay)
                {
                    OnPlayRequested(this, null);
                }
                else
                {
                    OnStopRequested(this, null);
                }
            }
        }

        private void UpdateStatus()
        {
            var player = m_player;
            // Status holds at NotReady until the session reports a nonzero duration. On that
            // transition, the duration is sent once. For example, NotReady with 90 s and m_playing
            // true becomes Playing and reports 90 s. Mapped players report
            // s_mappedRendererDuration for both duration and position.
            var playbackSession = player.PlaybackSession;
            var oldStatus = VirtualView.Status;
            var newStatus = m_playing ? VideoStatus.Playing : VideoStatus.Paused;
            if (oldStatus == VideoStatus.NotReady)
            {
                var duration = playbackSession.NaturalDuration;
                if (duration == TimeSpan.Zero)
                {
                    newStatus = VideoStatus.NotReady;
                }
                else
                {
                    VirtualView.SetDurationFromRenderer(m_isMapped ? s_mappedRendererDuration : duration);
                }
            }
            if (oldStatus != newStatus)
            {
                VirtualView.Status = newStatus;
            }
            VirtualView.SetPositionFromRenderer(
                m_isMapped ? s_mappedRendererDuration : playbackSession.Position);
        }

        private async ValueTask<TimeSpan> ConvertToPlayerPositionAsync(TimeSpan videoPosition,
            CancellationToken cancellationToken)
        {
            // Without a position map, the value passes through unchanged. ConfigureAwait(true)
            // resumes on the captured context.
            var positionMap = (VirtualView as MappedVideoPlayer)?.PositionMap;
            return positionMap is not null
                ? await positionMap.ConvertVideoPositionToPlayerPositionAsync(videoPosition, cancellationToken).ConfigureAwait(true)
                : videoPosition;
        }

        private bool TryCancelFrameStep()
        {
            // True means no step blocks new work: either none is running, or one still in Pre is
            // cancelled (its loop sees the state change and exits) and queued work runs now. In
            // Post, the step is already under way, so the method returns false and callers must
            // queue.
            switch (m_frameStepState)
            {
                case FrameStepState.None:
                    return true;
                case FrameStepState.Pre:
                    m_frameStepState = FrameStepState.None;
                    while (m_postFrameStepWorkQueue.TryDequeue(out var work))
                    {
                        work();
                    }
                    return true;
                default:
                    return false;
            }
        }

        private void TryStallFrameStep()
        {
            // Moves the end of the Pre wait to 500 ms from now. This has no effect on a step
            // already in Post.
            m_preFrameStepEnd = DateTime.UtcNow + s_preFrameStepTimeout;
        }

        private void CallOrEnqueueWorkStalledByFrameStep(Action workIfCalledNow, Action workIfEnqueuedForLater)
        {
            // The enqueued action differs because it runs later and must recheck conditions that
            // may have changed by then.
            if (TryCancelFrameStep())
            {
                workIfCalledNow();
            }
            else
            {
                m_postFrameStepWorkQueue.Enqueue(workIfEnqueuedForLater);
            }
        }

        private async Task DoFrameStepAsync()
        {
            var player = m_player;
            var playbackSession = player.PlaybackSession;
            // Only one step runs at a time. Pre sleeps until m_preFrameStepEnd and loops because
            // seeks can push that time later. Since the field starts at UnixEpoch, a step with no
            // seek before it skips the wait.
            if (m_frameStepState != FrameStepState.None) return;
            m_frameStepState = FrameStepState.Pre;
            for (; ; )
            {
                var timeout = m_preFrameStepEnd - DateTime.UtcNow;
                if (timeout <= TimeSpan.Zero) break;
                await Task.Delay(timeout).ConfigureAwait(true);
                if (ShouldAbandonFrameStep())
                {
                    return;
                }
                if (m_frameStepState != FrameStepState.Pre)
                {
                    return;
                }
            }
            // Post steps the player one frame, then polls every 10 ms for up to 500 ms until the
            // session position moves. On timeout, it continues with the unmoved position.
            m_frameStepState = FrameStepState.Post;
            var prePlayerPosition = playbackSession.Position;
            player.StepForwardOneFrame();
            var end = DateTime.UtcNow + s_postFrameStepTimeout;
            while (DateTime.UtcNow < end)
            {
                var postPlayerPosition = playbackSession.Position;
                if (prePlayerPosition != postPlayerPosition) break;
                await Task.Delay(s_frameStepUpdateInterval).ConfigureAwait(true);
                if (ShouldAbandonFrameStep())
                {
                    return;
                }
            }
            var playerPosition = playbackSession.Position;
            // The position is passed through the position map, if any, before being written to the
            // timeline. Work queued by play requests runs only after the state returns to None.
            var videoPosition = await ConvertToPlayerPositionAsync(playerPosition, default).ConfigureAwait(true);
            if (ShouldAbandonFrameStep())
            {
                return;
            }
            OnFrameStepCompleted(videoPosition);
            m_frameStepState = FrameStepState.None;
            while (m_postFrameStepWorkQueue.TryDequeue(out var work))
            {
                work();
            }

            // After each await, a replaced or cleared player, or a newly bound driver, abandons
            // the step. The state resets and queued work is dropped without running.
            bool ShouldAbandonFrameStep()
            {
                if (m_player != player || m_driver is not null)
                {
                    m_frameStepState = FrameStepState.None;
                    m_postFrameStepWorkQueue.Clear();
                    return true;
                }
                return false;
            }
        }

        private void InduceResyncWithTimelineController()
        {
            var player = m_player;
            // Detaches the controller now and reattaches the current m_timelineController on a
            // later main-thread turn. The reattach is skipped if the player was replaced or
            // cleared meanwhile.
            player.TimelineController = null;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (m_player != player)
                    return;
                player.TimelineController = m_timelineController;
            });
        }

        private static double? GetAspectRatio(MediaPlaybackSession playbackSession)
        {
            // Returns null when there is no session or the height is still 0, which also avoids
            // dividing by zero; 1920×1080 gives about 1.778.
            if (playbackSession is not null && playbackSession.NaturalVideoHeight != 0)
            {
                return (double)playbackSession.NaturalVideoWidth / playbackSession.NaturalVideoHeight;
            }
            return null;
        }

        /// <summary>
        /// Source and PositionMap share one update, so a change to either re-evaluates both the
        /// sync controller and the loaded URI.
        /// </summary>
        private static readonly PropertyMapper<VideoPlayer, VideoPlayerHandler> s_propertyMapper
            = new PropertyMapper<VideoPlayer, VideoPlayerHandler>(ViewMapper)
            {
                [nameof(VideoPlayer.AreTransportControlsEnabled)]
                    = AreTransportControlsEnabled_PropertyChanged,
                [nameof(VideoPlayer.Source)]
                    = PositionMapAndSource_PropertyChanged,
                [nameof(MappedVideoPlayer.PositionMap)] =
                    PositionMapAndSource_PropertyChanged
            };

        /// <summary>
        /// HRESULTs for which a decoding error causes a resync instead of an error report.
        /// </summary>
        private static readonly IReadOnlyCollection<int> s_overloadDecodingErrors = new int[]
        {
            unchecked((int)0xc00d36b2),
            unchecked((int)0xc00d36dc)
        };
        /// <summary>
        /// Fixed messages for common HRESULTs; other codes fall back to a hex-formatted message.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> s_commonVideoPlayerErrors = new Dictionary<int, string>
        {
            { unchecked((int)0xc00d001a), "NS_E_FILE_NOT_FOUND: The system cannot find the file specified." },
            { unchecked((int)0xc00d36c4), "MF_E_UNSUPPORTED_BYTESTREAM_TYPE: The bytestream type is unsupported." },
            { unchecked((int)0xc00d36b2), "MF_E_UNSUPPORTED_FORMAT: The media format is not recognized." },
            { unchecked((int)0xc00d3e84), "MF_E_INVALIDREQUEST: The request is invalid in the current state." },
            { unchecked((int)0xc00d4e85), "MF_E_NETWORK_RESOURCE_FAILURE: Unable to access network resource." },
            { unchecked((int)0xc00d36fa), "MF_E_INVALID_FILE_FORMAT: The file format is invalid or corrupted." },
        };

        // "Infinite" value is -1 tick.
        private static readonly TimeSpan s_mappedRendererDuration = TimeSpan.FromTicks(-1);

        /// <summary>
        /// In order: the Pre wait that each seek extends, the longest wait for a step to move the
        /// position, and the poll interval during that wait.
        /// </summary>
        private static readonly TimeSpan s_preFrameStepTimeout = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan s_postFrameStepTimeout = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan s_frameStepUpdateInterval = TimeSpan.FromMilliseconds(10);

        /// <summary>
        /// Followers use this controller when this view drives them; m_timelineController is the
        /// controller currently in use.
        /// </summary>
        private readonly MediaTimelineController m_ourTimelineController;
        private readonly MediaPlayerSyncControllerFactory m_syncControllerFactory;

        private bool m_isMapped;
        private MediaPlayer m_player;
        private MediaPlayerElement m_playerElement;
        /// <summary>
        /// The requested state, not the session's. UpdateStatus derives Playing or Paused from it.
        /// </summary>
        private bool m_playing;
        private Uri m_sourceUri;
        /// <summary>
        /// The view whose handler supplies the timeline controller. While it is set, transport
        /// requests leave the timeline alone.
        /// </summary>
        private VideoPlayer m_driver;
        private MediaTimelineController m_timelineController;
        /// <summary>
        /// Null unless a MappedVideoPlayer has a position map.
        /// </summary>
        private Owned<IMediaPlayerSyncController> m_syncController;

        /// <summary>
        /// None means no step. Pre means waiting for seeks to settle and can still be cancelled.
        /// Post means the player is stepping, so new play work must queue.
        /// </summary>
        private enum FrameStepState
        {
            None,
            Pre,
            Post
        }

        private FrameStepState m_frameStepState;
        /// <summary>
        /// Starts in the past, so a step with no preceding seek begins at once.
        /// </summary>
        private DateTime m_preFrameStepEnd = DateTime.UnixEpoch;
        /// <summary>
        /// Work deferred while a step is in Post. It is drained when the step completes or in
        /// TryCancelFrameStep, and cleared when the step is abandoned.
        /// </summary>
        private Queue<Action> m_postFrameStepWorkQueue = new Queue<Action>();
    }
}
