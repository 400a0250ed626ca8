/*
 * Builds two read-only lookups from unit definitions: one keyed by unit tag and one grouping the
 * units of each quantity tag. A repeated unit tag is allowed only when the definitions match; the
 * first one is kept and later ones are dropped. In each quantity's list, SI units come first, in
 * arrival order, followed by non-SI units.
 */
using GalriRa.Tags.Schema;
using Qualefen.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using static Qualefen.Extensions.EnumerableExtensions;

namespace Qualefen.Data
{
    /// <summary>
    /// A <see cref="IUnitDatabaseDefinition"/> implementation.
    /// </summary>
    public class UnitDatabaseDefinition : IUnitDatabaseDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDatabaseDefinition"/> class.
        /// </summary>
        /// <param name="elements">The elements to initialize this instance with.</param>
        /// <exception cref="ArgumentNullException"><paramref name="elements"/> is null.</exception>
        public UnitDatabaseDefinition(IEnumerable<IUnitDefinition> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            var unitDictionary = new Dictionary<UnitTag, IUnitDefinition>(elements.TryCount());
            var quantityDictionary = new Dictionary<QuantityTag, List<IUnitDefinition>>();

            foreach (var unitDefinition in elements)
            {
                // A duplicate unit tag that matches the stored definition by gain and offset is
                // skipped, so it is never added to the quantity list. A conflicting duplicate
                // throws, and the whole build is abandoned.
                if (unitDictionary.TryGetValue(unitDefinition.UnitTag, out var existingUnitDefinition))
                {
                    if (!unitDefinition.Matches(existingUnitDefinition))
                    {
                        throw new InvalidUnitDatabaseDefinitionException($"There are multiple conflicting definitions for {unitDefinition.UnitTag}.");
                    }
                }
                else
                {
                    // A quantity entry is created only when a new unit arrives for it, so every
                    // list ends up with at least one unit.
                    if (!quantityDictionary.TryGetValue(unitDefinition.QuantityTag, out var existingQuantityDefinition))
                    {
                        existingQuantityDefinition = new List<IUnitDefinition>();

                        quantityDictionary.Add(unitDefinition.QuantityTag, existingQuantityDefinition);
                    }

                    unitDictionary.Add(unitDefinition.UnitTag, unitDefinition);

                    if (unitDefinition.IsSi)
                    {
                        // SI units go before the first non-SI unit. For example, with [A, B] both
                        // non-SI, SI unit C gets index 0, giving [C, A, B]. SI unit D then gets
                        // index 1, giving [C, D, A, B].
                        int firstNonSiIndex = existingQuantityDefinition.FindIndex(e => !e.IsSi);

                        // When the list holds only SI units, or is empty, FindIndex returns -1, so
                        // the unit is appended at the end.
                        if (firstNonSiIndex == -1)
                        {
                            firstNonSiIndex = existingQuantityDefinition.Count;
                        }

                        existingQuantityDefinition.Insert(firstNonSiIndex, unitDefinition);
                    }
                    else
                    {
                        existingQuantityDefinition.Add(unitDefinition);
                    }
                }
            }

            this.UnitDefinitions = unitDictionary;
            // Each working list is copied to an array and exposed as IReadOnlyList.
            this.QuantityUnitDefinitions = quantityDictionary.ToDictionary(e => e.Key, e => (IReadOnlyList<IUnitDefinition>)e.Value.ToArray());
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<UnitTag, IUnitDefinition> UnitDefinitions { get; }

        /// <inheritdoc/>
        public IReadOnlyDictionary<QuantityTag, IReadOnlyList<IUnitDefinition>> QuantityUnitDefinitions { get; }
    }
}
