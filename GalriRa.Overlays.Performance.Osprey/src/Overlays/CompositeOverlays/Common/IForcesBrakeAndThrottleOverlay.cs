/*
 * Composite of four child overlays: friction bubble, brake position, throttle position and force
 * magnitude. The Velrator bottom composite exposes it as one of its children.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public interface IForcesBrakeAndThrottleOverlay : IOverlay
    {
        IFrictionBubbleOverlay FrictionBubbleOverlay { get; }
        IBrakePositionOverlay BrakePositionOverlay { get; }
        IThrottlePositionOverlay ThrottlePositionOverlay { get; }
        IForcesMagnitudeOverlay ForcesMagnitudeOverlay { get; }
    }
}
