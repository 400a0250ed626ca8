/*
 * Creates a threshold time-percentage calculator from the input unit tag, a threshold given as a
 * unit tag and a value, and a flag that chooses at-or-above over at-or-below.
 */
using System;
using Qualefen.Data;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory
{
    ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue> Create<TInputValue>(
        UnitTag inputUnitTag,
        (UnitTag unitTag, double value) threshold,
        bool isAtOrAboveThreshold)
        where TInputValue : struct, IEquatable<TInputValue>;
}
