/*
 * Delegate that creates the forces, brake and throttle composite from readDatum.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public delegate IForcesBrakeAndThrottleOverlay ForcesBrakeAndThrottleOverlayFactory(bool readDatum);
}
