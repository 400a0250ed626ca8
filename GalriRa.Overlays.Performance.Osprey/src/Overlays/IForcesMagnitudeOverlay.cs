/*
 * Overlay exposing a single double named G; it has the same shape as ILongitudinalGOverlay, but
 * the two are unrelated types.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;

using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IForcesMagnitudeOverlay : IOverlay
    {
        double G { get; }
    }
    
}
