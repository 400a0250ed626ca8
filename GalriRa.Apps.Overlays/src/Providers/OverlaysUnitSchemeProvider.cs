/*
 * Gives the overlays the unit scheme tag from the unit scheme session through their provider
 * interface, reading the session's notifiable value on each access.
 */
namespace GalriRa.Apps.Overlays.Providers;
using GalriRa.Overlays;
using Qualefen.Data;
using Qualefen.Extensions;
using Sessions;

using Tags.Schema;

public class OverlaysUnitSchemeProvider : IOverlaysUnitSchemeProvider
{
    private readonly IUnitSchemeSession m_unitSchemeSession;

    public OverlaysUnitSchemeProvider( IUnitSchemeSession unitSchemeSession )
    {
        m_unitSchemeSession = unitSchemeSession.ThrowIfNull( nameof(unitSchemeSession) );
    }

    public IReadOnlyNotifiableValue<UnitSchemeTag> UnitSchemeTag => m_unitSchemeSession.UnitSchemeTag;
}
