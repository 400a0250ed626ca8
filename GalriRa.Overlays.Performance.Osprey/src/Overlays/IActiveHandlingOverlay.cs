/*
 * Overlay reporting two on/off states: electronic stability control and traction control system.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IActiveHandlingOverlay:IOverlay
    {
        bool ElectronicStabilityControl { get; }
        bool TractionControlSystem { get; }

    }
}
