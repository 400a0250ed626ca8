using Qualefen.Exceptions;
using Qualefen.Playback;

namespace GalriRa.UI.Video.Extensions;

public static class VideoStatusExtensions
{
    /// <summary>
    /// NotReady and Paused both count as Stopped, because PlaybackState has no separate paused
    /// value here.
    /// </summary>
    public static PlaybackState ToPlaybackState(this VideoStatus status) => status switch
    {
        VideoStatus.NotReady => PlaybackState.Stopped,
        VideoStatus.Paused => PlaybackState.Stopped,
        VideoStatus.Playing => PlaybackState.Playing,
        _ => throw new UnexpectedEnumValueException(nameof(status), (int)status, typeof(VideoStatus)),
    };
}
