/*
 * Untyped bit-field entry made up of a partial tag, a runtime entry type and an IConvertible
 * value.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldEntry
{
    string PartialTag { get; }
    
    Type EntryType { get; }

    IConvertible BoxedValue { get; }
}
