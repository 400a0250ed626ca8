/*
 * Supplies the current unit scheme tag as a notifiable value that raises change events.
 */
using Qualefen.Data;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays
{
    public interface IOverlaysUnitSchemeProvider
    {
        IReadOnlyNotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }
    }
}
