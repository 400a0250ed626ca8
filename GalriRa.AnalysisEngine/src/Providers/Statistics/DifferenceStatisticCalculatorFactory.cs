/*
 * Creates a difference calculator for a runtime input value type. inverse defaults to false, and
 * the factory takes no output type.
 */
using System;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using Qualefen.Logging;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IDifferenceStatisticCalculator DifferenceStatisticCalculatorFactory(
    Type inputValueType,
    bool inverse = false);
