/*
 * Delegate that creates the sport top composite from readDatum.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public delegate ISportTopOverlay SportTopOverlayFactory(bool readDatum);
}
