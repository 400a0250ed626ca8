/*
 * A datum provider that returns, asynchronously, the scaling factor between datum and outing at a
 * given time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface IDatumToOutingTimeRegionScalingFactorProvider : IDatumDataProvider
{
    Task<double> GetScalingFactorAtAsync(TimeSpan time, CancellationToken cancellationToken = default);
}
