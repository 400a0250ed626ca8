/*
 * Unlike its sibling factories, this one takes an overlay tag, start and end tag strings, start
 * and end values and a unit besides readDatum, so one delegate serves every timer run.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IPerformanceTimerOverlay PerformanceTimerOverlayFactory(OverlayTag overlayTag, string startTag, string endTag, double startValue, double endValue, UnitTag unit, bool readDatum);
}
