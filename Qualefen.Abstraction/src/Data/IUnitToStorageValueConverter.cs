/*
 * Obsolete two-way mapping between Unit members and integer storage codes. The reverse lookup
 * needs the Quantity, because the codes restart from zero within each quantity.
 */
using System;

namespace Qualefen.Data
{
    [Obsolete("Use database tags instead.")]
    public interface IUnitToStorageValueConverter
    {
        (bool found, int storageValue) TryConvertToStorageValue(Unit unit);

        (bool found, Unit matchingUnit) TryConvertToUnit(Quantity quantity, int storageValue);
    }
}
