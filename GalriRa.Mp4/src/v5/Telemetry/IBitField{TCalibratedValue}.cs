/*
 * Typed bit field in which Mask, DefaultEntry and Entries hide the untyped IBitField members with
 * TCalibratedValue versions, so implementers provide both sets.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitField<TCalibratedValue> : IBitField 
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
{
    TCalibratedValue Mask { get; }

    IBitFieldEntry<TCalibratedValue> DefaultEntry { get; }

    IReadOnlyList<IBitFieldEntry<TCalibratedValue>> Entries { get; }
}
