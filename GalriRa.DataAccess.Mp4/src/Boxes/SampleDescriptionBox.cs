/*
 * Wraps an "stsd" full box whose sample entries are all of one ISampleEntry type T, so callers get
 * typed entries without casting.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// Sample description box.
/// </summary>
[ExcludeFromCodeCoverage]
public record SampleDescriptionBox<T> : FullBox where T : ISampleEntry
{
    public SampleDescriptionBox(IReadOnlyList<byte> Flags, byte Version, uint EntryCount, IReadOnlyList<T> SampleEntries)
        : base("stsd", Flags, Version)
    {
        this.EntryCount = EntryCount;
        this.SampleEntries = SampleEntries;
    }

    /// <summary>
    /// Kept exactly as passed; nothing here ties it to SampleEntries.Count.
    /// </summary>
    public uint EntryCount { get; init; }

    public IReadOnlyList<T> SampleEntries { get; init; }

    /// <summary>
    /// Outputs follow constructor order for tuple-style deconstruction.
    /// </summary>
    public void Deconstruct(out IReadOnlyList<byte> Flags, out byte Version, out uint EntryCount, out IReadOnlyList<T> SampleEntries)
    {
        Flags = this.Flags;
        Version = this.Version;
        EntryCount = this.EntryCount;
        SampleEntries = this.SampleEntries;
    }

    }
}
