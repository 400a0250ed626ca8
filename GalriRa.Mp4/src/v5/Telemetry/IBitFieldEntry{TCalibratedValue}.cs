/*
 * Typed bit-field entry that exposes Value as TCalibratedValue alongside the untyped BoxedValue.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldEntry<TCalibratedValue> : IBitFieldEntry
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
{
    TCalibratedValue Value { get; }
}
