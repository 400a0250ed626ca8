// Stand-in for GalriRa.UI.Video's WinUI VideoPlayerHandler (MediaPlayerElement, Windows.Media.Playback): a
// player without pixels whose position advances with the clock while it plays. It reads the
// source's duration with `ffprobe` and reports status, duration and position to the VideoPlayer on
// its 50 ms update tick, as the WinUI handler does; a player with a driver follows the driver.
using System.Diagnostics;
using System.Globalization;
using GalriRa.UI.Video;
using GalriRa.UI.Video.Controls;
using Microsoft.Maui.Handlers;
using Qualefen;

namespace GalriRa.Apex.Linux.Platform;

/// <summary>
/// The platform view is a plain object, and all playback state lives in the handler. Position is
/// m_anchor plus the stopwatch's elapsed time, and a running stopwatch means the player is playing.
/// </summary>
public class TimedVideoPlayerHandler() : ViewHandler<VideoPlayer, object>(s_mapper)
{
    /// <summary>
    /// Only Source is mapped beyond the base view mapper. Play, pause, stop and seek arrive as
    /// VirtualView events, which are subscribed in ConnectHandler.
    /// </summary>
    private static readonly PropertyMapper<VideoPlayer, TimedVideoPlayerHandler> s_mapper = new(ViewMapper)
    {
        [nameof(VideoPlayer.Source)] = (handler, _) => handler.UpdateSource(),
    };

    private readonly Stopwatch m_clock = new();
    /// <summary>
    /// The position when the clock last started, or when the player was paused or seeked. For
    /// example, pausing at 10 s and then playing for 3 s gives 13 s.
    /// </summary>
    private TimeSpan m_anchor;
    /// <summary>
    /// Stays zero until ffprobe answers, and UpdateStatus reports nothing while it is zero.
    /// </summary>
    private TimeSpan m_duration;
    private string? m_source;
    /// <summary>
    /// Set through DriverChanged. While it is not null, Position returns the driver's position
    /// instead of the clock's.
    /// </summary>
    private VideoPlayer? m_driver;

    private bool IsPlaying => m_clock.IsRunning;

    /// <summary>
    /// Reading this property can change state. Take an anchor of 55 s, 6 s elapsed and a 60 s
    /// duration: 61 ≥ 60, so the clock is reset, the anchor is pinned to 60 and 60 is returned.
    /// </summary>
    private TimeSpan Position
    {
        get
        {
            if (m_driver is not null)
                return m_driver.Position;
            var position = m_anchor + m_clock.Elapsed;
            if (m_duration > TimeSpan.Zero && position >= m_duration)
            {
                // Playback stops at the end of the video.
                m_clock.Reset();
                m_anchor = m_duration;
                return m_duration;
            }
            return position;
        }
    }

    protected override object CreatePlatformView() => new();

    protected override void ConnectHandler(object platformView)
    {
        base.ConnectHandler(platformView);
        VirtualView.UpdateStatus += OnUpdateStatus;
        VirtualView.PlayRequested += OnPlayRequested;
        VirtualView.PauseRequested += OnPauseRequested;
        VirtualView.PauseAtRequested += OnPauseAtRequested;
        VirtualView.StopRequested += OnStopRequested;
        VirtualView.SeekRequested += OnSeekRequested;
        VirtualView.DriverChanged += OnDriverChanged;
    }

    protected override void DisconnectHandler(object platformView)
    {
        VirtualView.UpdateStatus -= OnUpdateStatus;
        VirtualView.PlayRequested -= OnPlayRequested;
        VirtualView.PauseRequested -= OnPauseRequested;
        VirtualView.PauseAtRequested -= OnPauseAtRequested;
        VirtualView.StopRequested -= OnStopRequested;
        VirtualView.SeekRequested -= OnSeekRequested;
        VirtualView.DriverChanged -= OnDriverChanged;
        VirtualView.Status = VideoStatus.NotReady;
        base.DisconnectHandler(platformView);
    }

    private void UpdateSource()
    {
        var source = VirtualView.Source?.Source;
        // Mapping the same source again keeps the playback state. A new source resets duration,
        // clock and anchor before probing.
        if (source == m_source)
            return;
        VirtualView.Status = VideoStatus.NotReady;
        m_source = source;
        m_duration = TimeSpan.Zero;
        m_clock.Reset();
        m_anchor = TimeSpan.Zero;
        if (source is null)
            return;

        // A file URI becomes a local path for ffprobe, and any other source is passed as given.
        var path = Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : source;
        var player = VirtualView;
        _ = Task.Run(() => ReadDuration(path)).ContinueWith(task => player.Dispatcher.Dispatch(() =>
        {
            // The result is dropped if the source changed while probing, so a slow probe cannot
            // set a newer video's duration.
            if (m_source != source)
                return;
            if (task.Result is { } duration)
            {
                m_duration = duration;
                // No frames are decoded, so a fixed 16:9 ratio is reported.
                player.OnAspectRatioChanged(16d / 9);
                if (player.AutoPlay)
                    OnPlayRequested(this, EventArgs.Empty);
                UpdateStatus();
            }
            else
            {
                player.OnRendererError(PlaybackError.Unknown, $"The video {path} could not be read.");
            }
        }));
    }

    private void OnDriverChanged(object? sender, ValueEventArgs<VideoPlayer> e) => m_driver = e.Value;

    private void OnUpdateStatus(object? sender, EventArgs e) => UpdateStatus();

    private void OnPlayRequested(object? sender, EventArgs e)
    {
        // At the end of the video, play is ignored until a stop or seek moves the anchor back.
        if (m_duration > TimeSpan.Zero && Position >= m_duration)
            return;
        m_clock.Start();
        UpdateStatus();
    }

    private void OnPauseRequested(object? sender, EventArgs e)
    {
        // The elapsed time is folded into the anchor before the reset, so the next Start continues
        // from there.
        m_anchor = Position;
        m_clock.Reset();
        UpdateStatus();
    }

    /// <summary>
    /// The requested time is not used; the player pauses at its current position.
    /// </summary>
    private void OnPauseAtRequested(object? sender, ValueEventArgs<TimeSpan> e) => OnPauseRequested(sender, EventArgs.Empty);

    private void OnStopRequested(object? sender, EventArgs e)
    {
        m_clock.Reset();
        m_anchor = TimeSpan.Zero;
        UpdateStatus();
    }

    private void OnSeekRequested(object? sender, TimeSpan position)
    {
        // Negative positions are clamped to zero. A seek past the end is pinned to the duration on
        // the next read of Position.
        m_anchor = position < TimeSpan.Zero ? TimeSpan.Zero : position;
        // Restart zeroes the elapsed time so that playing continues from the new anchor; a paused
        // player stays stopped.
        if (IsPlaying)
            m_clock.Restart();
        VirtualView.SetIsPrimedFromRenderer(true);
    }

    private void UpdateStatus()
    {
        if (VirtualView is null || m_duration == TimeSpan.Zero)
            return;
        // The first report after a source loads sends the duration and the primed state.
        if (VirtualView.Status == VideoStatus.NotReady)
        {
            VirtualView.SetDurationFromRenderer(m_duration);
            VirtualView.SetIsPrimedFromRenderer(true);
        }
        // Position is read before the status because reading it can stop the clock at the end, and
        // the status then shows Paused.
        var position = Position;
        var status = IsPlaying ? VideoStatus.Playing : VideoStatus.Paused;
        if (VirtualView.Status != status)
            VirtualView.Status = status;
        VirtualView.SetPositionFromRenderer(position);
    }

    private static TimeSpan? ReadDuration(string path)
    {
        try
        {
            using var probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v error -show_entries format=duration -of default=nw=1:nk=1 \"{path}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            })!;
            var text = probe.StandardOutput.ReadToEnd();
            probe.WaitForExit();
            // Invariant culture lets a dot decimal parse under any current culture. A non-zero
            // exit, unparsable text or a non-positive value gives null, which UpdateSource reports
            // as a renderer error.
            return probe.ExitCode == 0 && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds > 0
                ? TimeSpan.FromSeconds(seconds)
                : null;
        }
        catch (Exception)
        {
            // Any failure, including being unable to start ffprobe, gives null.
            return null;
        }
    }
}
