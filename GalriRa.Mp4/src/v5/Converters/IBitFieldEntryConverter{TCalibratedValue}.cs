/*
 * Typed entry converter that adds an overload taking IBitFieldEntry<TCalibratedValue>, while the
 * inherited untyped Convert still accepts any entry.
 */
using System;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldEntryConverter<TCalibratedValue> : IBitFieldEntryConverter
    where TCalibratedValue : 
    struct, 
    IEquatable<TCalibratedValue>, 
    IComparable<TCalibratedValue>, 
    IConvertible
{
    DataAccess.Documents.IBitFieldEntry Convert(
        string bitFieldTag, 
        IBitFieldEntry<TCalibratedValue> bitFieldEntry
    );
}
