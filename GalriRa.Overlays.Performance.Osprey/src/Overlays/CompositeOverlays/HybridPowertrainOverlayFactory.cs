/*
 * Delegate that creates the hybrid powertrain composite from readDatum.
 */
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays
{
    public delegate IHybridPowertrainOverlay HybridPowertrainOverlayFactory(bool readDatum);
}
