/*
 * Overlay exposing the current DriveMode, a flags value able to hold several modes.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays;

namespace GalriRa.Overlays.Performance.Osprey
{
    public interface IDriveModeOverlay : IOverlay
    {
        DriveMode DriveMode { get; }
    }
}
