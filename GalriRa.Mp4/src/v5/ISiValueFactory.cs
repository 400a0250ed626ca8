/*
 * Creates a typed SI value from a value, a quantity unit id and a storage type.
 */
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

public interface ISiValueFactory
{
    ISiValue<T> Create<T>(
        T value,
        ushort quantityUnitId,
        NumericDataType type
    )
        where T : struct;
}
