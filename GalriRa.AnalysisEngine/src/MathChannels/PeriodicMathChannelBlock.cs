/*
 * Represents a time block sampled at a fixed interval: the sample count is worked out from start,
 * end and interval and handed to the ChannelBlock base, while the end time, interval and
 * continuity flag are kept here.
 */
using GalriRa.DataAccess.Data;
using Qualefen.Data;
using System;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class PeriodicMathChannelBlock : ChannelBlock, IPeriodicMathChannelBlock
    {
        /// <summary>
        /// The base call runs before the body, so the sample count is computed, and a non-positive
        /// interval rejected, before endTime is compared with startTime.
        /// </summary>
        public PeriodicMathChannelBlock(TimeSpan startTime, TimeSpan endTime, TimeSpan samplingInterval, bool isContinuous = true)
            : base(startTime, CalculateNumberOfSamples(startTime, endTime, samplingInterval))
        {
            if (endTime < startTime)
            {
                throw new ArgumentOutOfRangeException(nameof(endTime), "Cannot be less than startTime.");
            }

            EndTime = endTime;
            SamplingInterval = samplingInterval;
            IsContinuous = isContinuous;
        }

        public bool IsContinuous { get; }

        public TimeSpan SamplingInterval { get; }

        private static int CalculateNumberOfSamples(TimeSpan startTime, TimeSpan endTime, TimeSpan samplingInterval)
        {
            if (samplingInterval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(samplingInterval), "Must be greater than zero.");
            }

            var timeDuration = endTime.Ticks - startTime.Ticks;

            // A zero-length block still holds one sample. Example: 4 s to 10 s at 0.5 s gives 12 +
            // 1 = 13 samples; a leftover partial interval is dropped by the integer division.
            return timeDuration == 0
                ? 1
                : (int)((timeDuration / samplingInterval.Ticks) + 1);
        }
    }
}
