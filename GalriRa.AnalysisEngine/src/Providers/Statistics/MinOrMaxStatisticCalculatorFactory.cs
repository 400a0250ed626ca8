/*
 * One factory serves both extremes: isMin chooses minimum or maximum for a runtime input value
 * type.
 */
using System;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using Qualefen.Logging;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IMinOrMaxStatisticCalculator MinOrMaxStatisticCalculatorFactory(
    Type inputValueType,
    bool isMin);
