/*
 * Overlay exposing the traction mode as a plain int rather than an enum.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;

using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IPerformanceTractionModeOverlay: IOverlay
    {
        int Mode { get; }
    }
}
