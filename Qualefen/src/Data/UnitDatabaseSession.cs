/*
 * Holds the current unit database in a notifiable value, which starts as the default definition.
 * Load merges the current database's units with extra units or databases, rebuilds a definition
 * through the factory, checks that each quantity has a leading SI unit, and then publishes the
 * result. Reset publishes the default again. Both run under one lock, so their read-modify-write
 * steps don't interleave.
 */
using GalriRa.Tags.Schema;
using Qualefen.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Qualefen.Data
{
    /// <summary>
    /// A <see cref="IUnitDatabaseSession"/> implementation.
    /// </summary>
    public class UnitDatabaseSession : IUnitDatabaseSession
    {
        private readonly IDefaultUnitDatabaseDefinition m_defaultUnitDatabaseDefinition;
        private readonly IUnitDatabaseDefinitionFactory m_unitDatabaseDefinitionFactory;
        private readonly INotifiableValue<IUnitDatabaseDefinition> m_database;
        /// <summary>
        /// Guards only Reset and Load. The Database getter reads without taking it.
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDatabaseSession"/> class.
        /// </summary>
        /// <param name="defaultUnitDatabaseDefinition">The default unit database.</param>
        /// <param name="notifiableValueFactory">The notiable value factory used to provide notifications of changes.</param>
        /// <param name="unitDatabaseDefinitionFactory">The unit database definition factory.</param>
        /// <exception cref="ArgumentNullException">One or more arguments is <see langword="null"/>.</exception>
        public UnitDatabaseSession(IDefaultUnitDatabaseDefinition defaultUnitDatabaseDefinition, INotifiableValueFactory notifiableValueFactory, IUnitDatabaseDefinitionFactory unitDatabaseDefinitionFactory)
        {
            if (notifiableValueFactory == null)
            {
                throw new ArgumentNullException(nameof(notifiableValueFactory));
            }

            this.m_defaultUnitDatabaseDefinition = defaultUnitDatabaseDefinition ?? throw new ArgumentNullException(nameof(defaultUnitDatabaseDefinition));
            this.m_unitDatabaseDefinitionFactory = unitDatabaseDefinitionFactory ?? throw new ArgumentNullException(nameof(unitDatabaseDefinitionFactory));

            // The notifiable value starts with the default definition, so Database has a value
            // before any Load.
            this.m_database = notifiableValueFactory.Create<IUnitDatabaseDefinition>(defaultUnitDatabaseDefinition);
        }

        /// <inheritdoc/>
        public IReadOnlyNotifiableValue<IUnitDatabaseDefinition> Database => this.m_database;

        /// <inheritdoc/>
        public void Reset()
        {
            lock (this.m_lock)
            {
                this.m_database.Value = this.m_defaultUnitDatabaseDefinition;
            }
        }

        /// <inheritdoc/>
        public void Load(IEnumerable<IUnitDefinition> extraUnits)
        {
            if (extraUnits == null)
            {
                throw new ArgumentNullException(nameof(extraUnits));
            }

            lock (this.m_lock)
            {
                // The current units come ahead of the extra ones. With the factory shown, the
                // first definition of a tag is kept, so an existing unit wins over a matching
                // extra one, and a conflicting extra one throws.
                var allUnits = Flatten(this.m_database.Value.QuantityUnitDefinitions.Values);

                allUnits = allUnits.Concat(extraUnits);

                // The concatenated sequence is lazy and is enumerated inside Create, while the
                // lock is still held.
                var newDatabase = this.m_unitDatabaseDefinitionFactory.Create(allUnits);

                foreach (var quantityUnitDefinition in newDatabase.QuantityUnitDefinitions.Values)
                {
                    // This depends on SI units being listed first. If index 0 is not SI, the
                    // quantity has none. For example, loading a single unit with gain 1000 for a
                    // new quantity gives a one-element list whose IsSi is false, so this throws.
                    if (!quantityUnitDefinition[0].IsSi)
                    {
                        throw new InvalidUnitDatabaseDefinitionException($"There is no coherent SI unit for {quantityUnitDefinition[0].QuantityTag}.");
                    }
                }

                // The new database is published only after every quantity passes the check, so a
                // failed Load leaves the current value unchanged.
                this.m_database.Value = newDatabase;
            }
        }

        /// <inheritdoc/>
        public void Load(IEnumerable<IUnitDatabaseDefinition> extraDatabases)
        {
            if (extraDatabases == null)
            {
                throw new ArgumentNullException(nameof(extraDatabases));
            }

            IEnumerable<IUnitDefinition> units = Array.Empty<IUnitDefinition>();

            foreach (var extraDatabase in extraDatabases)
            {
                // Only a lazy chain of each database's units is built here. The units are
                // enumerated later, under the lock, in the Load overload below.
                units = units.Concat(Flatten(extraDatabase.QuantityUnitDefinitions.Values));
            }

            this.Load(units);
        }

        /// <inheritdoc/>
        public void Load(params IUnitDatabaseDefinition[] extraDatabases) => this.Load((IEnumerable<IUnitDatabaseDefinition>)extraDatabases);

        /// <summary>
        /// Joins the per-quantity lists into one sequence, keeping each list's order.
        /// </summary>
        private static IEnumerable<T> Flatten<T>(IEnumerable<IEnumerable<T>> list) => list.SelectMany(e => e);
    }
}
