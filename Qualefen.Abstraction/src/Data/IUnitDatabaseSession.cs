using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>
    ///     Allows loading one or more units - creating a database that can convert values to and from unit.
    /// </summary>
    public interface IUnitDatabaseSession
    {
        /// <summary>
        ///     Expose the current database.
        /// </summary>
        IReadOnlyNotifiableValue<IUnitDatabaseDefinition> Database { get; }

        /// <summary>
        ///     Reset back to the built in systems and get rid of the others
        /// </summary>
        void Reset();

        /// <summary>
        ///     Load the given enumeration of units into the unit system
        /// </summary>
        /// <remarks>
        ///     Note that this will clear the unit database and replace it with just the given units, merge them into a
        ///     consolidated structure.
        /// </remarks>
        /// <param name="extraUnits">Units to load</param>
        void Load(IEnumerable<IUnitDefinition> extraUnits);
        /// <summary>
        /// Loads and merges whole databases rather than single unit definitions.
        /// </summary>
        void Load(IEnumerable<IUnitDatabaseDefinition> extraDatabases);
        void Load(params IUnitDatabaseDefinition[] extraDatabases);
    }
}
