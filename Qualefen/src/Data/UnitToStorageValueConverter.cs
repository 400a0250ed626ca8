/*
 * Builds, once at construction, a two-way mapping between Unit enum members and the integer
 * storage values declared on them through UnitAttribute, read by reflection over the enum's
 * fields. The two Try methods then answer lookups in either direction; the reverse direction is
 * keyed by quantity plus storage value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;

namespace Qualefen.Data
{
    [Obsolete("Use database tags instead.")]
    public class UnitToStorageValueConverter : IUnitToStorageValueConverter
    {
        private readonly IDictionary<Unit, int> m_unitToStorageValues;
        private readonly IDictionary<(Quantity quantity, int storageValue), Unit> m_quantityAndStorageValueToUnits;

        public UnitToStorageValueConverter(IDictionaryFactory dictionaryFactory)
        {
            dictionaryFactory.ThrowIfNull(nameof(dictionaryFactory));

            m_unitToStorageValues = dictionaryFactory.Create<Unit, int>();
            m_quantityAndStorageValueToUnits = dictionaryFactory.Create<(Quantity, int), Unit>();

            Populate();
        }

        public (bool found, int storageValue) TryConvertToStorageValue(Unit unit)
        {
            // The bool reports whether the unit was mapped; when it is false, the int is whatever
            // TryGetValue left in its out argument.
            return (m_unitToStorageValues.TryGetValue(unit, out var storageValue), storageValue);
        }

        public (bool found, Unit matchingUnit) TryConvertToUnit(Quantity quantity, int storageValue)
        {
            return (m_quantityAndStorageValueToUnits.TryGetValue((quantity, storageValue), out var unit), unit);
        }

        private void Populate()
        {
            var type = typeof(Unit);

            foreach (var name in Enum.GetNames(type))
            {
                var unit = (Unit)Enum.Parse(type, name);

                var fieldInfo = type.GetRuntimeField(name);
                var attributes = fieldInfo.GetCustomAttributes(typeof(UnitAttribute), false).OfType<UnitAttribute>();
                // First throws InvalidOperationException when a member has no UnitAttribute, so
                // every Unit member must carry one or construction fails.
                var unitAttribute = attributes.First();
                var storageValue = unitAttribute.StorageValue;
                var quantity = unitAttribute.Quantity;

                m_unitToStorageValues[unit] = storageValue;

                // None keeps a forward storage value but is left out of the reverse map, so
                // TryConvertToUnit never reports None as found; a pair shared by several members
                // resolves to the one Enum.GetNames lists last.
                if (unit != Unit.None)
                {
                    m_quantityAndStorageValueToUnits[(quantity, storageValue)] = unit;
                }
            }
        }
    }
}
