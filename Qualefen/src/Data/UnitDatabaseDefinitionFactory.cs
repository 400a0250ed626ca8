/*
 * Creates UnitDatabaseDefinition instances. The params overload forwards to the sequence overload,
 * so both apply the same duplicate and SI-ordering rules.
 */
using System.Collections.Generic;

namespace Qualefen.Data
{
    public class UnitDatabaseDefinitionFactory : IUnitDatabaseDefinitionFactory
    {
        /// <inheritdoc/>
        public IUnitDatabaseDefinition Create(IEnumerable<IUnitDefinition> elements) => new UnitDatabaseDefinition(elements);

        /// <inheritdoc/>
        public IUnitDatabaseDefinition Create(params IUnitDefinition[] elements) => this.Create((IEnumerable<IUnitDefinition>)elements);
    }
}
