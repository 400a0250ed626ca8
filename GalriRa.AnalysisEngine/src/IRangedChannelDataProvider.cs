/*
 * Streams time/value pairs across a time range at the given sampling interval.
 */
using Qualefen.Data;
using System.Collections.Generic;
using System.Threading;
using System;

namespace GalriRa.AnalysisEngine;

public interface IRangedChannelDataProvider<TMeasurement>
{
    IAsyncEnumerable<(TimeSpan Time, TMeasurement Value)> GetValuesInRangeAsync(ITimeRange range, TimeSpan interval, CancellationToken cancellationToken = default);
}
