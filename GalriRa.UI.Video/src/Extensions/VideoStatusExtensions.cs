using Qualefen.Exceptions;
using Qualefen.Playback;

namespace GalriRa.UI.Video.Extensions;

public static class VideoStatusExtensions
{
    /// <summary>
    /// NotReady and Paused both count as Paused, because PlaybackState has no separate stopped
    /// value.
    /// </summary>
    public static PlaybackState ToPlaybackState(this VideoStatus status) => status switch
    {
        VideoStatus.NotReady => PlaybackState.Paused,
        VideoStatus.Paused => PlaybackState.Paused,
        VideoStatus.Playing => PlaybackState.Playing,
        _ => throw new UnexpectedEnumValueException(nameof(status), (int)status, typeof(VideoStatus)),
    };
}
