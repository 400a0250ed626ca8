/*
 * Groups a performance timers overlay, an elapsed time overlay and an ambient air temperature
 * overlay into one composite under the performance timers tag. Each factory is null-checked and
 * invoked with the shared readDatum flag. The typed properties read the children back by their
 * position in the array passed to the base.
 */
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public class
        PerformanceTimersCompositeOverlay : CompositeOverlayBase, IPerformanceTimersCompositeOverlay
    {
        public PerformanceTimersCompositeOverlay(
            PerformanceTimersOverlayFactory performanceTimersOverlayFactory,
            ElapsedTimeOverlayFactory elapsedTimeOverlayFactory,
            AmbientAirTemperatureOverlayFactory ambientAirTemperatureOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            performanceTimersOverlayFactory.ThrowIfNull(nameof(performanceTimersOverlayFactory)).Invoke(readDatum),
            elapsedTimeOverlayFactory.ThrowIfNull(nameof(elapsedTimeOverlayFactory)).Invoke(readDatum),
            ambientAirTemperatureOverlayFactory.ThrowIfNull(nameof(ambientAirTemperatureOverlayFactory))
                .Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.performancetimers"))
        {
        }

        /// <summary>
        /// Indexes 0 to 2 follow the array order in the constructor, and changing one without the
        /// other makes the cast throw.
        /// </summary>
        public IPerformanceTimersOverlay PerformanceTimersOverlay => (IPerformanceTimersOverlay) Overlays[0];

        public IElapsedTimeOverlay ElapsedTimeOverlay => (IElapsedTimeOverlay) Overlays[1];

        public IAmbientAirTemperatureOverlay AmbientAirTemperatureOverlay => (IAmbientAirTemperatureOverlay) Overlays[2];
    }
}
