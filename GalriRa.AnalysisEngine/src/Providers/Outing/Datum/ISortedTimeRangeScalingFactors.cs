/*
 * Scaling factors keyed by time range. RepopulateAsync rebuilds them from a datum span, and
 * GetScalingFactor reads one synchronously by time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Logging;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface ISortedTimeRangeScalingFactors : IInvalidatable, IDisposable
{
    Task RepopulateAsync(IOutingDataSpan datumSpan, CancellationToken cancellationToken = default);

    double GetScalingFactor(TimeSpan time);
}
