/*
 * Parses the body of a chunk offset full box. It reads a 32-bit entry count, then reads that many
 * 32-bit offsets in order, and combines them with the version and flags it was given into a
 * ChunkOffsetBox.
 */
using System.Collections.Generic;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class ChunkOffsetBoxReader
    : FullBoxReader<ChunkOffsetBox>, IChunkOffsetBoxReader
{
    public ChunkOffsetBoxReader(IFullBoxComponentsReader fullBoxComponentsReader)
        : base(fullBoxComponentsReader)
    {
    }

    protected override ChunkOffsetBox Read(
        [ValidatedNotNull]IStreamReader streamReader,
        byte version,
        [ValidatedNotNull]IReadOnlyList<byte> flags)
    {
        // The count comes straight from the stream. A count of zero yields an empty offset list.
        var count = streamReader.ReadUnsignedInt();

        var chunkOffsets = new List<uint>();
        // The counter is a uint so that it compares directly with the unsigned count.
        for (uint i = 0; i < count; i++)
        {
            chunkOffsets.Add(streamReader.ReadUnsignedInt());
        }

        return new ChunkOffsetBox(flags, version, chunkOffsets);
    }
}
