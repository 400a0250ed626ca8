/*
 * Immutable holder for a numeric value read from a stream, together with its quantity unit id and
 * the numeric type it was stored as.
 */
using Qualefen.Data;

namespace GalriRa.Mp4.v5
{
    public class SiValue<T> : ISiValue<T>
    {
        #region ISiValue<T> Members

        public SiValue(T value, ushort quantityUnitId, NumericDataType storageType)
        {
            Value = value;
            QuantityUnitId = quantityUnitId;
            StorageType = storageType;
        }


        public T Value { get; }
        public ushort QuantityUnitId { get; }
        public NumericDataType StorageType { get; }

        #endregion

        #region ISiValue Members

        /// <summary>
        /// For a value-type T, each read of this property boxes Value afresh.
        /// </summary>
        public object BoxedValue => Value;

        #endregion
    }
}
