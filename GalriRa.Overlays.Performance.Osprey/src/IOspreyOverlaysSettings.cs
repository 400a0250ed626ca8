
/*
 * Nine boolean timing settings, each wrapped in INotifiableValue. Four are metric (0–96 km/h,
 * 0–160 km/h, 0–160–0 km/h and 402 m), four are imperial (0–60 mph, 0–100 mph, 0–100–0 mph and
 * quarter mile), and one is custom.
 */
using Qualefen.Data;

namespace GalriRa.Overlays.Performance.Osprey
{
    public interface IOspreyOverlaysSettings
    {
        INotifiableValue<bool> TimingOverlay0To96kph { get; }
        INotifiableValue<bool> TimingOverlay0To160kph { get; }
        INotifiableValue<bool> TimingOverlay0To160To0kph { get; }
        INotifiableValue<bool> TimingOverlayTo402m { get; }
        INotifiableValue<bool> TimingOverlay0To60mph { get; }
        INotifiableValue<bool> TimingOverlay0To100mph { get; }
        INotifiableValue<bool> TimingOverlay0To100To0mph { get; }
        INotifiableValue<bool> TimingOverlayQuarterMile { get; }
        INotifiableValue<bool> TimingOverlayCustom { get; }
    }
}
