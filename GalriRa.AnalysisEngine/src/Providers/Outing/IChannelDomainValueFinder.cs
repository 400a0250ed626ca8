/*
 * Binary-searches dictionaries between domain values and timestamps. One method finds the value
 * and time pairs before and after a domain value. The other two find the nearest minimum or
 * maximum domain value at a timestamp. All three return nullable results, so a search can find
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IChannelDomainValueFinder
{
    (double Value0, TimeSpan Time0, double Value1, TimeSpan Time1)? BinarySearchForPreviousAndNext(
        double domainValue,
        IReadOnlyDictionary<double, TimeSpan> domainValueToTimestamps);

    double? BinarySearchForNearestMinimumValue(
        TimeSpan timestamp,
        IReadOnlyDictionary<TimeSpan, double> timestampToDomainValues);

    double? BinarySearchForNearestMaximumValue(
        TimeSpan timestamp,
        IReadOnlyDictionary<TimeSpan, double> timestampToDomainValues);
}
