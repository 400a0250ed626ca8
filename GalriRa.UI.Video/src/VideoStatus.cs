/*
 * Playback state reported to the view; NotReady, zero, is the default.
 */
namespace GalriRa.UI.Video
{
    public enum VideoStatus
    {
        NotReady = 0,
        Playing = 1,
        Paused = 2
    }
}
