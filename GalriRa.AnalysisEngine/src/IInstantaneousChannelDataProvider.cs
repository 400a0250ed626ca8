/*
 * Returns a channel's measurement at one time, asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine;

public interface IInstantaneousChannelDataProvider<TMeasurement>
{
    ValueTask<TMeasurement> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken = default);
}
