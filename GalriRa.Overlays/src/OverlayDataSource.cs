/*
 * Chooses which data an overlay reads: primary, datum, or both.
 */
namespace GalriRa.Overlays
{
    public enum OverlayDataSource
    {
        Primary = 0,
        Datum = 1,
        Both = 2,
    }
}
