/*
 * Creates an average calculator from the runtime types of its input, accumulator and output
 * values.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IAverageStatisticCalculator AverageStatisticCalculatorFactory(
    Type inputValueType,
    Type accumulatorValueType,
    Type outputValueType);
