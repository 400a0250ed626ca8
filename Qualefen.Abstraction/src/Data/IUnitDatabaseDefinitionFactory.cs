/*
 * Builds a unit database definition from unit definitions, given as a sequence or params.
 */
using System.Collections.Generic;

namespace Qualefen.Data
{
    public interface IUnitDatabaseDefinitionFactory
    {
        IUnitDatabaseDefinition Create(IEnumerable<IUnitDefinition> elements);
        IUnitDatabaseDefinition Create(params IUnitDefinition[] elements);
    }
}
