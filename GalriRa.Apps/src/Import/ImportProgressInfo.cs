/*
 * One import progress report: how far the current item has got, as a percentage, and how many
 * items are already complete. Deconstruct unpacks both as a tuple.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apps.Import;

[ExcludeFromCodeCoverage]
public readonly record struct ImportProgressInfo
{
    public ImportProgressInfo(double CompletionPercentage, int CompletedCount)
    {
        this.CompletionPercentage = CompletionPercentage;
        this.CompletedCount = CompletedCount;
    }

    public double CompletionPercentage { get; init; }

    public int CompletedCount { get; init; }

    public void Deconstruct(out double CompletionPercentage, out int CompletedCount)
    {
        CompletionPercentage = this.CompletionPercentage;
        CompletedCount = this.CompletedCount;
    }
}
