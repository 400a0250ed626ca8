/*
 * Takes measurements, each with its start and end time. Complete then yields one final
 * measurement.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ISingleChannelStatisticCalculator<TInputValue> where TInputValue : struct, IEquatable<TInputValue>
{
    void Add(IMeasurement<TInputValue> measurement, TimeSpan start, TimeSpan end);

    IMeasurement Complete();
}
