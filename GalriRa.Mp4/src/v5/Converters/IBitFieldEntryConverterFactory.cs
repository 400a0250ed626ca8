/*
 * Creates an entry converter for one calibrated value type, whose constraints match those of
 * IBitFieldEntry<T>.
 */
using System;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldEntryConverterFactory
{
    IBitFieldEntryConverter Create<TCalibratedValue>()
        where TCalibratedValue :
        struct,
        IEquatable<TCalibratedValue>,
        IComparable<TCalibratedValue>,
        IConvertible;
}
