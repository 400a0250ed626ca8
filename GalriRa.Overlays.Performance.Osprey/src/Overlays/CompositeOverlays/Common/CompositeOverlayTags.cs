/*
 * Eight string constants, one per composite overlay, listed alphabetically. Each value is a dotted
 * identifier with one shared prefix, ending in the composite's name in lower case. Because they
 * are const, their values are compiled into every caller, so changing one requires rebuilding the
 * callers.
 */
namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public static class CompositeOverlayTags
    {
        public const string ForcesBrakeAndThrottle = "com.qualefen.overlay.gm.forcesbrakeandthrottle";
        public const string HybridPowertrain = "com.qualefen.overlay.gm.hybridpowertrain";
        public const string PerformanceTimers = "com.qualefen.overlay.gm.performancetimers";
        public const string SportTop = "com.qualefen.overlay.gm.sporttop";
        public const string TimingBottom = "com.qualefen.overlay.gm.timingbottom";
        public const string TimingTop = "com.qualefen.overlay.gm.timingtop";
        public const string TrackSportBottom = "com.qualefen.overlay.gm.tracksportbottom";
        public const string TrackTop = "com.qualefen.overlay.gm.tracktop";
    }
}
