using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.Apps.Sessions
{
    /// <summary>
    /// Holds the current unit scheme tag and lets callers replace it.
    /// </summary>
    public interface IUnitSchemeSession
    {
        /// <summary>
        /// Read-only observable view of the tag; callers change it only through Update.
        /// </summary>
        IReadOnlyNotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }

        void Update(UnitSchemeTag unitSchemeTag);
    }
}
