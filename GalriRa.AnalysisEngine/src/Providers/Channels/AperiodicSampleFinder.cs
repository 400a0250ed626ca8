/*
 * Binary-searches a list of timestamped samples for a requested time. It reports either a sample
 * whose timestamp matches exactly or the pair of neighbouring samples that enclose the time for
 * interpolation. For each probe, Compare decides whether the search stops or which half it
 * continues in. The search relies on timestamps rising with the index, as the enclosure test
 * checks previous < time < current.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalriRa.DataAccess.Data;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
    public class AperiodicSampleFinder : BinarySearchFinderBase, IAperiodicSampleFinder
    {
        /// <summary>
        ///     If you use this, your life will hurt.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public AperiodicSampleFinder()
        { }

        /// <summary>
        /// Returns -1, -1 and None when nothing matches. That includes an empty list, where right
        /// starts at -1 so the loop never runs, and times before the first or after the last
        /// sample. Example: timestamps 1s, 2s, 3s and time 2.5s; if the probe lands on index 2,
        /// then 2s &lt; 2.5s &lt; 3s, so the result is (2, 1, Interpolated).
        /// </summary>
        public (int SampleIndex, int PreviousSampleIndex, MeasurementInferenceType Mode)
            TryFindSamples<TCalibratedValue>(TimeSpan time
                                           , IReadOnlyList<IAperiodicSample<TCalibratedValue>> samples
                                           , CancellationToken cancellationToken = default)
            where TCalibratedValue : struct
        {
            if (samples is null)
            {
                throw new ArgumentNullException(nameof(samples));
            }

            var c_sampleIndex         = -1;
            var c_previousSampleIndex = -1;
            var c_mode                = MeasurementInferenceType.None;

            var c_left  = 0;
            var c_right = samples.Count - 1;

            while (c_left <= c_right)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var c_median = GetMedian(c_left, c_right);
                var c_sample = samples[c_median];

                // Index 0 has no predecessor, so it can only match exactly, never by
                // interpolation.
                var c_hasPreviousSample = c_median > 0;
                var c_previousSample    = c_hasPreviousSample ? samples[c_median - 1] : null;
                var (c_compare, c_type) = Compare(time, c_sample, c_hasPreviousSample, c_previousSample);

                if (c_compare == Equal)
                {
                    c_sampleIndex = c_median;
                    if (c_hasPreviousSample)
                        c_previousSampleIndex = c_median - 1;
                    c_mode                = c_type;
                    break;
                }

                // A result below Equal narrows the range to the lower half; any other non-matching
                // result moves it to the upper half.
                if (c_compare < Equal)
                {
                    c_right = c_median - 1;
                }
                else
                {
                    c_left = c_median + 1;
                }
            }

            return (c_sampleIndex, c_previousSampleIndex, c_mode);
        }

        private static (int Compare, MeasurementInferenceType InferenceType) Compare<TCalibratedValue>(TimeSpan time
                                                                                                     , IAperiodicSample<TCalibratedValue> sample
                                                                                                     , bool hasPreviousSample
                                                                                                     , IAperiodicSample<TCalibratedValue> previousSample)
            where TCalibratedValue : struct
        {
            if (sample.Timestamp == time)
            {
                return (Equal, MeasurementInferenceType.Exact);
            }

            // Only the sample just before the probe is checked, so a time between two samples is
            // found only when the probe lands on the later sample of that pair.
            if (hasPreviousSample
             && previousSample.Timestamp < time
             && sample.Timestamp         > time)
            {
                return (Equal, MeasurementInferenceType.Interpolated);
            }

            if (time > sample.Timestamp)
            {
                return (After, MeasurementInferenceType.None);
            }
            
            return (Before, MeasurementInferenceType.None);
        }
    }
}
