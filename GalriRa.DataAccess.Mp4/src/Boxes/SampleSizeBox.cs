/*
 * Holds an "stsz" full box: a default sample size, a sample count and a list of per-sample sizes,
 * all stored as given, with a matching Deconstruct.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// Sample size box.
/// </summary>
[ExcludeFromCodeCoverage]
public record SampleSizeBox : FullBox
{
    public SampleSizeBox(IReadOnlyList<byte> Flags, byte Version, uint SampleSize, uint SampleCount, IReadOnlyList<uint> SampleSizes)
        : base("stsz", Flags, Version)
    {
        this.SampleSize = SampleSize;
        this.SampleCount = SampleCount;
        this.SampleSizes = SampleSizes;
    }

    /// <summary>
    /// In the ISO base media "stsz" layout, a nonzero value gives every sample this size, while
    /// zero means SampleSizes lists each one.
    /// </summary>
    public uint SampleSize { get; init; }

    public uint SampleCount { get; init; }

    public IReadOnlyList<uint> SampleSizes { get; init; }

    public void Deconstruct(out IReadOnlyList<byte> Flags, out byte Version, out uint SampleSize, out uint SampleCount, out IReadOnlyList<uint> SampleSizes)
    {
        Flags = this.Flags;
        Version = this.Version;
        SampleSize = this.SampleSize;
        SampleCount = this.SampleCount;
        SampleSizes = this.SampleSizes;
    }

    }
}
