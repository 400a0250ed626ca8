namespace GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Headers;

/// <summary>
/// Represents a chunk offset box.
/// </summary>
/// <seealso cref="FullBox"/>
[ExcludeFromCodeCoverage]
public abstract record BaseChunkOffsetBox(string FourCC, IReadOnlyList<byte> Flags, byte Version, uint ChunkCount) : FullBox(FourCC, Flags, Version)
{
    /// <summary>
    /// Gets the number of chunks.
    /// </summary>
    public uint ChunkCount { get; init; } = ChunkCount;
}
