/*
 * Describes one box by its absolute offset and parsed header, plus optional nested children; a box
 * at 0x100 with a 16-byte header and size 0x40 has content from 0x110, 0x30 bytes long, ending at
 * 0x140.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Headers;


namespace GalriRa.DataAccess.Mp4.Boxes.Metadata;

[ExcludeFromCodeCoverage]
public record BoxMetadata(ulong Offset, BoxHeader Header, IReadOnlyBoxMetadataCollection? Children = null)
{
    public string FourCC => Header.FourCC;

    public ulong Size => Header.BoxSize;

    public uint HeaderSize => Header.Size;

    public ulong End => Offset + Header.BoxSize;

    public ulong ContentOffset => Offset + Header.Size;

    public ulong ContentSize => Header.BoxSize - Header.Size;

    public override string ToString()
    {
        return $"{FourCC}, offset 0x{Offset:X16}, size 0x{Size:X16}";
    }
}
