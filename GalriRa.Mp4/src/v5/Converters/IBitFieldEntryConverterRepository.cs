/*
 * Looks up an entry converter by a runtime Type rather than a generic argument.
 */
using System;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldEntryConverterRepository
{
    bool TryGet(
        Type type, 
        out IBitFieldEntryConverter converter
    );
}
