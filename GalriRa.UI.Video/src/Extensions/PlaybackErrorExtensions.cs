/*
 * Maps each PlaybackError value to its resource message for display. A value outside the seven
 * named cases, such as a number cast to the enum, throws UnexpectedEnumValueException with that
 * number instead of falling back to the Unknown text.
 */
using Qualefen.Exceptions;

namespace GalriRa.UI.Video.Extensions;

public static class PlaybackErrorExtensions
{
    public static string GetErrorMessage(this PlaybackError playbackError)
    {
        return playbackError switch
        {
            PlaybackError.IO => Resources.VideoPlayerRendererError_IO,
            PlaybackError.MediaCorrupt => Resources.VideoPlayerRendererError_MediaCorrupted,
            PlaybackError.MediaUnavailable => Resources.VideoPlayerRendererError_MediaUnavailable,
            PlaybackError.MediaUnsupported => Resources.VideoPlayerRendererError_MediaUnsupported,
            PlaybackError.Timeout => Resources.VideoPlayerRendererError_Timeout,
            PlaybackError.System => Resources.VideoPlayerRendererError_System,
            PlaybackError.Unknown => Resources.VideoPlayerRendererError_Unknown,
            _ => throw new UnexpectedEnumValueException(nameof(playbackError), (int)playbackError, typeof(PlaybackError)),
        };
    }
}
