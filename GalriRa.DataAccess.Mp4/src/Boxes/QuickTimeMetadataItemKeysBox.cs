/*
 * Holds the key list of a "keys" full box, passing the type code, flags and version to FullBox and
 * keeping the keys as given.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// QuickTime metadata item keys box.
/// </summary>
[ExcludeFromCodeCoverage]
public record QuickTimeMetadataItemKeysBox : FullBox
{
    public QuickTimeMetadataItemKeysBox(IReadOnlyList<byte> Flags, byte Version, IReadOnlyList<IQuickTimeMetadataKey> Keys)
        : base("keys", Flags, Version)
    {
        this.Keys = Keys;
    }

    public IReadOnlyList<IQuickTimeMetadataKey> Keys { get; init; }

    /// <summary>
    /// Outputs follow constructor order, so var (flags, version, keys) = box; works.
    /// </summary>
    public void Deconstruct(out IReadOnlyList<byte> Flags, out byte Version, out IReadOnlyList<IQuickTimeMetadataKey> Keys)
    {
        Flags = this.Flags;
        Version = this.Version;
        Keys = this.Keys;
    }

    }
}
