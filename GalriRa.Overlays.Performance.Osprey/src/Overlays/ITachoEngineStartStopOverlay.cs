/*
 * Extends ITachoOverlay with a flag for engine start-stop being active and an integer maximum RPM.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface ITachoEngineStartStopOverlay : ITachoOverlay
    {
        bool EngineStartStopActive { get; }
        int MaximumRpm { get; }
    }
}
