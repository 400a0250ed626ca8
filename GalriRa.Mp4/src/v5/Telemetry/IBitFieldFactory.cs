/*
 * Creates a typed bit field from a partial tag, a mask of the calibrated type, a default entry and
 * further entries. All of these share one TCalibratedValue.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldFactory
{
    IBitField<TCalibratedValue> Create<TCalibratedValue>(
        string partialTag,
        TCalibratedValue mask,
        IBitFieldEntry<TCalibratedValue> defaultEntry,
        IReadOnlyList<IBitFieldEntry<TCalibratedValue>> entries
    ) 
        where TCalibratedValue : struct, IEquatable<TCalibratedValue>, 
        IComparable<TCalibratedValue>, IConvertible;
}
