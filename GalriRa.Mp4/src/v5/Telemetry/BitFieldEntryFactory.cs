/*
 * Creates bit-field entries; the blank-tag check is done by the BitFieldEntry constructor.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitFieldEntryFactory : IBitFieldEntryFactory
    {
        #region IBitFieldEntryFactory Members

        public IBitFieldEntry<TCalibratedValue> Create<TCalibratedValue>(TCalibratedValue value, string partialTag) where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
        {
            return new BitFieldEntry<TCalibratedValue>(value, partialTag);
        }

        #endregion
    }
}
