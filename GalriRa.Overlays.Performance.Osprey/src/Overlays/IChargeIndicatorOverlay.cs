/*
 * Overlay exposing a single boolean, ChargePlusActive, and no other value beyond IOverlay.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IChargeIndicatorOverlay : IOverlay
    {
        bool ChargePlusActive { get; }

    }
}
