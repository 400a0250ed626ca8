/*
 * Carries a playback error for event handlers; the parameterless constructor leaves Error at its
 * default, while the other rejects undefined values.
 */
using Qualefen.Exceptions;

namespace GalriRa.UI.Video;

public class PlaybackErrorEventArgs : EventArgs
{
    public PlaybackErrorEventArgs() { }

    public PlaybackErrorEventArgs(PlaybackError error)
    {
        if (!Enum.IsDefined(error))
        {
            throw new UnexpectedEnumValueException(nameof(error), (int)error, typeof(PlaybackError));
        }

        Error = error;
    }

    public PlaybackError Error { get; }
}
