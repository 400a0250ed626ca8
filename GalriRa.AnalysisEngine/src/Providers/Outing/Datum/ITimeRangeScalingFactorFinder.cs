/*
 * Finds the scaling factor for a time in a list of time ranges sorted by range.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface ITimeRangeScalingFactorFinder
{
    double FindScalingFactor(TimeSpan time, SortedList<ITimeRange, double> timeRangeScalingFactors);
}

/// <summary>
/// Each finder is created with a default factor, which is 1.0 unless one is passed.
/// </summary>
public delegate ITimeRangeScalingFactorFinder TimeRangeScalingFactorFinderFactory(
    double defaultScalingFactor = 1.0);
