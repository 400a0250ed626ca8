/*
 * Creates a single-channel statistic provider from the runtime input value type, a calculator
 * factory, the channel and a unit tag. It also takes a callback that supplies the sibling
 * statistic providers when invoked.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate ISingleChannelStatisticProvider SingleChannelStatisticProviderFactory(
    Type inputValueType,
    ISingleChannelStatisticCalculatorFactory calculatorFactory,
    IChannelDataProvider channel,
    UnitTag unitTag,
    Func<IEnumerable<IStatisticProvider>> siblings);
