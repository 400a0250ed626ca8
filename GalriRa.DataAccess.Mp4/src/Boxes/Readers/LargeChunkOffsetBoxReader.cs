/*
 * Reads the 64-bit chunk offset table that follows version and flags: a 32-bit count, then that
 * many 8-byte offsets kept in file order.
 */
using System.Collections.Generic;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class LargeChunkOffsetBoxReader : FullBoxReader<LargeChunkOffsetBox>, ILargeChunkOffsetBoxReader
{
    public LargeChunkOffsetBoxReader(IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
    }

    protected override LargeChunkOffsetBox Read([ValidatedNotNull] IStreamReader streamReader, byte version, [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        /*              unsigned int(32)    entry_count;    */
        var entryCount = streamReader.ReadUnsignedInt();

        var chunkOffsets = new List<ulong>();

        /*              for (i=1; i <= entry_count; i++){
                                unsigned int(64) chunk_offset;
                        }
                */
        for (var entryIndex = 0; entryIndex < entryCount; entryIndex++)
        {
            // Example: entryCount 3 reads 4 + 3×8 = 28 bytes after the flags; entryCount 0 yields
            // an empty list.
            chunkOffsets.Add(streamReader.ReadUnsignedLong());
        }

        return new LargeChunkOffsetBox(flags, version, chunkOffsets);
    }
}
