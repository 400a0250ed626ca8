/*
 * Generic factory that creates a single-channel statistic calculation for a typed channel over one
 * time range.
 */
using System;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate ISingleChannelStatisticCalculation<TInputValue>
    SingleChannelStatisticCalculationFactory<TInputValue>(
        IChannelDataProvider<TInputValue> channel,
        ITimeRange range)
    where TInputValue : struct, IEquatable<TInputValue>;
