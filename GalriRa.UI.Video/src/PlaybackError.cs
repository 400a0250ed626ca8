/*
 * Error categories reported to the video view when playback fails.
 */
namespace GalriRa.UI.Video
{
    public enum PlaybackError
    {
        Unknown,
        IO,
        MediaCorrupt,
        MediaUnavailable,
        MediaUnsupported,
        Timeout,
        System
    }
}
