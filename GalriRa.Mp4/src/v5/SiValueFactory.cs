/*
 * Creates SiValue instances; the struct constraint limits them to value types, which SiValue
 * itself does not enforce.
 */
using Qualefen.Data;

namespace GalriRa.Mp4.v5
{
    public class SiValueFactory : ISiValueFactory
    {
        #region ISiValueFactory Members

        public ISiValue<T> Create<T>(T value, ushort quantityUnitId, NumericDataType type) where T : struct
        {
            return new SiValue<T>(value, quantityUnitId, type);
        }

        #endregion
    }
}
