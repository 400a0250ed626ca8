/*
 * Creates a typed single-channel calculator for a time range and a channel of struct values that
 * can be compared for equality.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ISingleChannelStatisticCalculatorFactory
{
    ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>(
        ITimeRange range,
        IChannelDataProvider<TInputValue> channel) where TInputValue : struct, IEquatable<TInputValue>;
}
