/*
 * Delegate that creates a drive-mode overlay from a readDatum flag.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;



namespace GalriRa.Overlays.Performance.Osprey
{
    public delegate IDriveModeOverlay DriveModeOverlayFactory(bool readDatum);
}
