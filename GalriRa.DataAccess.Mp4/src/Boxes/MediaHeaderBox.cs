using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// Media header box "mdhd": the times and timescale of one track's media.
/// </summary>
[ExcludeFromCodeCoverage]
public record MediaHeaderBox(
    IReadOnlyList<byte> Flags,
    byte Version,
    ulong CreationTime,
    ulong Duration,
    ulong ModificationTime,
    ulong Timescale,
    ushort LanguageCode) :
    FullBox("mdhd", Flags, Version)
{
    /// <summary>
    /// Truncates to the low 32 bits, as MovieHeaderBox.IntTimescale does.
    /// </summary>
    public uint IntTimescale => (uint)Timescale;
}
