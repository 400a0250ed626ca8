/*
 * Creates a typed bit-field entry from a calibrated value and a partial tag. The value type must
 * be an equatable, comparable, convertible struct.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldEntryFactory
{
    IBitFieldEntry<TCalibratedValue> Create<TCalibratedValue>(
        TCalibratedValue value,
        string partialTag
    )
        where
        TCalibratedValue :
        struct,
        IEquatable<TCalibratedValue>,
        IComparable<TCalibratedValue>,
        IConvertible;
}
