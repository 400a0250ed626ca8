/*
 * Seek modes with fixed numeric values, from exact to sync-point seeks.
 */
namespace GalriRa.UI.Video
{
    public enum SeekParameters
    {
        ClosestSync = 0,
        Default = 1,
        Exact = 2,
        NextSync = 3,
        PreviousSync = 4
    }
}
