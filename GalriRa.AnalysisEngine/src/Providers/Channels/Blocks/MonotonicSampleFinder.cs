/*
 * Finds a value in an ascending sequence of samples by binary search. It reports either the index
 * that holds the value exactly or the pair of neighbouring indices whose values bracket it. Both
 * public overloads check the list for null and pass a selector to one shared private search, so
 * plain values and aperiodic samples (compared by their Value) are searched the same way. A miss
 * returns -1 for both indices with inference None. The list must be sorted ascending for the
 * result to mean anything.
 */
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen;
using Qualefen.Data;
using System;
using System.Collections.Generic;
using System.Threading;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks;

public class MonotonicSampleFinder<TSampleValue> : BinarySearchFinderBase,
    IMonotonicSampleFinder<TSampleValue>
    where TSampleValue : struct, IEquatable<TSampleValue>, IComparable<TSampleValue>
{
    /// <summary>
    /// Searches aperiodic samples by their Value and ignores their times.
    /// </summary>
    public (int Index, int PreviousIndex, MeasurementInferenceType InferenceType)
        TryFindSample(TSampleValue value,
                      IReadOnlyList<IAperiodicSample<TSampleValue>> samples,
                      CancellationToken cancellationToken = default)
    {
        if (samples is null)
        {
            throw new ArgumentNullException(nameof(samples));
        }

        return TryFindSample(value,
                             samples,
                             sample => sample.Value,
                             cancellationToken);

    }

    public (int Index, int PreviousIndex, MeasurementInferenceType InferenceType)
        TryFindSample(TSampleValue value,
                      IReadOnlyList<TSampleValue> samples,
                      CancellationToken cancellationToken = default)
    {
        if (samples is null)
        {
            throw new ArgumentNullException(nameof(samples));
        }

        return TryFindSample(value,
                             samples,
                             sample => sample,
                             cancellationToken);

    }

    /// <summary>
    /// A midpoint counts as a hit when it equals the value, or when it lies above the value and its
    /// predecessor lies below it. Example: searching 4 in 1, 3, 5, 7 and landing on index 2 (value
    /// 5, predecessor 3) gives (2, 1, Interpolated). An exact hit at index 0 gives (0, -1, Exact)
    /// because there is no predecessor.
    /// </summary>
    private static (int Index, int PreviousIndex, MeasurementInferenceType InferenceType) TryFindSample<TSampleType>(
        TSampleValue value,
        IReadOnlyList<TSampleType> samples,
        Func<TSampleType, TSampleValue> sampleSelector,
        CancellationToken cancellationToken = default)
    {
        int sampleIndex = -1;
        int previousSampleIndex = -1;
        MeasurementInferenceType inferenceType = MeasurementInferenceType.None;

        // Binary search..
        int firstIndex = 0;
        // An empty list makes lastIndex -1, so the loop never runs and the not-found result (-1,
        // -1, None) is returned.
        int lastIndex = samples.Count - 1;

        while (firstIndex <= lastIndex)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Compute a new middle value in the search area
            int median = GetMedian(firstIndex, lastIndex);

            // Index 0 has no predecessor, so only an exact match can succeed there. A value below
            // the first sample therefore narrows the range to nothing and comes back not found.
            bool hasPreviousSample = median > 0;
            TSampleValue sampleValue = sampleSelector(samples[median]);
            TSampleValue previousSampleValue = hasPreviousSample
                ? sampleSelector(samples[median - 1])
                : default;

            (int compareResult, MeasurementInferenceType inference) =
                Compare(value,
                        sampleValue,
                        hasPreviousSample,
                        previousSampleValue);

            // Test for match - compare the key at the middle value
            if (compareResult == Equal)
            {
                sampleIndex = median;
                if (hasPreviousSample)
                {
                    previousSampleIndex = median - 1;
                }
                inferenceType = inference;
                break;
            }

            // If the key is less than the middle value, adjust the
            // last index to be before the middle value. Otherwise adjust
            // the first index to be after the middle value.
            if (compareResult < Equal) // key is before this value
            {
                lastIndex = median - 1;
            }
            else // key is after this value
            {
                firstIndex = median + 1;
            }
        }

        return (sampleIndex, previousSampleIndex, inferenceType);
    }

    /// <summary>
    /// Equality is tested first, so a value that equals the predecessor is not taken as
    /// interpolated. Both bracketing comparisons are strict, so in that case the search moves left
    /// and finds the predecessor as an exact match. Otherwise the sign of
    /// desiredValue.CompareTo(sampleValue) decides whether to search after or before the midpoint.
    /// </summary>
    private static (int compareResult, MeasurementInferenceType inferenceType) Compare(
        TSampleValue desiredValue,
        TSampleValue sampleValue,
        bool hasPreviousSample,
        TSampleValue previousSampleValue)
    {
        if (desiredValue.Equals(sampleValue))
        {
            return (Equal, MeasurementInferenceType.Exact);
        }

        if (hasPreviousSample
            && (previousSampleValue.CompareTo(desiredValue) < 0)
            && (sampleValue.CompareTo(desiredValue) > 0))
        {
            return (Equal, MeasurementInferenceType.Interpolated);
        }

        return (desiredValue.CompareTo(sampleValue) > 0) ? (After, MeasurementInferenceType.None)
                                                         : (Before, MeasurementInferenceType.None);
    }
}
