using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// The "co64" table, with 64-bit entries.
/// </summary>
[ExcludeFromCodeCoverage]
public record LargeChunkOffsetBox(IReadOnlyList<byte> Flags, byte Version, IReadOnlyList<ulong> ChunkOffsets) :
    BaseChunkOffsetBox<ulong>("co64", Flags, Version, ChunkOffsets);
