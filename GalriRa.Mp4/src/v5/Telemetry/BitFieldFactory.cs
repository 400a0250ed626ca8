/*
 * Creates bit fields by passing every argument to the BitField constructor, which performs the
 * mask, tag and fit checks and throws on failure.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitFieldFactory : IBitFieldFactory
    {
        #region IBitFieldFactory Members

        public IBitField<TCalibratedValue> Create<TCalibratedValue>(string partialTag, TCalibratedValue mask, IBitFieldEntry<TCalibratedValue> defaultEntry, IReadOnlyList<IBitFieldEntry<TCalibratedValue>> entries) where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
        {
            return new BitField<TCalibratedValue>(partialTag, mask, defaultEntry, entries);
        }

        #endregion
    }
}
