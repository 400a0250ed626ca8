using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    /// <summary>
    ///     Accessor for high-level associations derived from the definitions.
    /// </summary>
    public interface IUnitDatabaseDefinition
    {
        /// <summary>
        ///     Provide access to all units as a unit tag indexed dictionary
        /// </summary>
        IReadOnlyDictionary<UnitTag, IUnitDefinition> UnitDefinitions { get; }

        /// <summary>
        ///     Provide access to all units in terms of the available unit for each quantity
        /// </summary>
        IReadOnlyDictionary<QuantityTag, IReadOnlyList<IUnitDefinition>> QuantityUnitDefinitions { get; }
    }
}
