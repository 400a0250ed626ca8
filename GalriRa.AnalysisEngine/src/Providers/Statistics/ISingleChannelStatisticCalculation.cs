/*
 * Collects calculators for one channel through Add. CalculateAsync then returns one list of
 * measurements. Input values must be non-nullable value types that can be compared for equality.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ISingleChannelStatisticCalculation<TInputValue> where TInputValue : struct, IEquatable<TInputValue>
{
    void Add(ISingleChannelStatisticCalculator<TInputValue> calculator);

    Task<IReadOnlyList<IMeasurement>> CalculateAsync(CancellationToken cancellationToken = default);
}
