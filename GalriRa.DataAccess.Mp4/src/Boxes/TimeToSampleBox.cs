/*
 * Immutable "stts" full box record whose entries pair a sample count with a per-sample delta, plus
 * a helper that averages those deltas.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

[ExcludeFromCodeCoverage]
public record TimeToSampleBox(
    IReadOnlyList<byte> Flags,
    byte Version,
    uint EntryCount,
    IReadOnlyList<uint> SampleCounts,
    IReadOnlyList<uint> SampleDeltas) :
    FullBox("stts", Flags, Version)
{
    /// <summary>
    /// Returns the sample-weighted mean delta, truncated. Example: counts {2,1} and deltas {10,40}
    /// give (20+40)/3 = 20. The average never exceeds the largest delta, so the uint cast is
    /// lossless.
    /// </summary>
    public uint CalculateSampleDelta()
    {
        ulong totalSampleCount = 0;
        ulong totalDelta = 0;
        // The loop uses EntryCount rather than list lengths, so both lists must hold at least that
        // many items.
        for (int i = 0; i < EntryCount; ++i)
        {
            var sampleCount = SampleCounts[i];
            var delta = SampleDeltas[i];

            totalSampleCount += sampleCount;
            // Widening to ulong before multiplying keeps count*delta from overflowing uint.
            totalDelta += (ulong)sampleCount * delta;
        }

        // If EntryCount is zero or every count is zero, this integer division throws
        // DivideByZeroException.
        var averageDelta = totalDelta / totalSampleCount;
        return (uint)averageDelta;
    }
}
