/*
 * Overlay exposing one double, G; it shares nothing with IForcesMagnitudeOverlay but the shape.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface ILongitudinalGOverlay : IOverlay
    {
        double G { get; }

    }
}
