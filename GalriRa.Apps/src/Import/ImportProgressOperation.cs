/*
 * Converts per-item import reports into overall progress for a batch of known size, and builds a
 * description naming the item in progress. UpdateReportedProgress computes both and passes them to
 * the base operation; UpdateDescription replaces only the text.
 */
using GalriRa.Apps.Operations;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Globalization;

namespace GalriRa.Apps.Import;

public class ImportProgressOperation : ProgressOperation<ImportProgressInfo>, IImportProgressOperation
{
    private readonly Func<string> m_importProgressDescriptionFactory;
    private readonly int m_totalImportCount;

    public ImportProgressOperation(
        int totalImportCount,
        Func<string> importProgressDescriptionFactory,
        Func<Action<ImportProgressInfo>, Operations.IProgress<ImportProgressInfo>> progressFactory,
        INotifiableValueFactory notifiableValueFactory,
        ICancellationTokenSourceFactory cancellationTokenSourceFactory) : base(progressFactory, notifiableValueFactory, cancellationTokenSourceFactory)
    {
        // The total is the divisor of the overall percentage, so it must be at least one.
        if (totalImportCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(totalImportCount), "Must be at least one.");
        }

        m_importProgressDescriptionFactory = importProgressDescriptionFactory.ThrowIfNull(nameof(importProgressDescriptionFactory));
        m_totalImportCount = totalImportCount;
    }

    protected override void UpdateReportedProgress(ImportProgressInfo progressInfo)
    {
        // Each completed item counts as 100. For example, with 4 items, 1 done and the second at
        // 50, the result is (100 + 50) / 4 = 37.5.
        var progressPercentage = (100 * progressInfo.CompletedCount + progressInfo.CompletionPercentage) / m_totalImportCount;
        // The factory's format string receives the 1-based item number and the total, so the
        // second of four items gives 2 and 4.
        var progressDescription = string.Format(CultureInfo.InvariantCulture, m_importProgressDescriptionFactory(), progressInfo.CompletedCount + 1, m_totalImportCount);

        this.UpdateProgress(progressPercentage, progressDescription);
    }

    public void UpdateDescription(string progressDescription)
    {
        this.UpdateProgressDescription(progressDescription);
    }
}
