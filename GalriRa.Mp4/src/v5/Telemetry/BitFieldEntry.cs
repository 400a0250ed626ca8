/*
 * One named value a bit field can hold, kept both as its typed value and as an IConvertible box,
 * with the type argument in EntryType. The tag must be non-blank; the value is not checked here,
 * since BitField checks it against its mask.
 */
using System;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitFieldEntry<TCalibratedValue> : IBitFieldEntry<TCalibratedValue> where TCalibratedValue :
        struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
    {
        public BitFieldEntry(TCalibratedValue value, string partialTag)
        {
            Value = value;
            EntryType = typeof(TCalibratedValue);
            PartialTag = partialTag.ThrowIfNullOrWhiteSpace(nameof(partialTag));
            BoxedValue = value;
        }

        #region IBitFieldEntry<TCalibratedValue> Members

        public TCalibratedValue Value { get; }
        public Type EntryType { get; }
        public string PartialTag { get; }

        public IConvertible BoxedValue { get; }

        #endregion
    }
}
