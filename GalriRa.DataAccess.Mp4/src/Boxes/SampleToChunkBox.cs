/*
 * Immutable "stsc" full box record holding an entry count and three per-entry lists: first chunk,
 * samples per chunk and sample description index.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

[ExcludeFromCodeCoverage]
public record SampleToChunkBox(
    IReadOnlyList<byte> Flags,
    byte Version,
    uint EntryCount,
    IReadOnlyList<uint> FirstChunks,
    IReadOnlyList<uint> SamplesPerChunks,
    IReadOnlyList<uint> SampleDescriptionIndexes) :
        FullBox("stsc", Flags, Version);
