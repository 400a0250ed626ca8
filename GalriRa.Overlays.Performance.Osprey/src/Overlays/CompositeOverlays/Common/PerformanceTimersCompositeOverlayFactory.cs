/*
 * Delegate that creates the performance-timers composite from readDatum alone.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public delegate IPerformanceTimersCompositeOverlay PerformanceTimersCompositeOverlayFactory(bool readDatum);
}
