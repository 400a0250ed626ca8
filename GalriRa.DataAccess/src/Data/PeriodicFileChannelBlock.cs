using Qualefen.Extensions;
using System;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class PeriodicFileChannelBlock : FileChannelBlock, IPeriodicFileChannelBlock
    {
        /// <inheritdoc />
        public TimeSpan SamplingInterval { get; }

        /// <inheritdoc />
        public bool IsContinuous { get; }

        /// <summary>
        /// Initialises a new instance of the <see cref="PeriodicFileChannelBlock"/> class.
        /// </summary>
        /// <param name="startTime">The <see cref="TimeSpan"/> at which this <see cref="PeriodicFileChannelBlock"/> starts.</param>
        /// <param name="numberOfSamples">The number of samples contained within this block.</param>
        /// <param name="offset">The byte offset from the start of the data file at which the <see cref="PeriodicFileChannelBlock"/> starts.</param>
        /// <param name="dataLength">The length of this <see cref="PeriodicFileChannelBlock"/> in bytes.</param>
        /// <param name="samplingInterval">The <see cref="TimeSpan"/> of time between each sample within this <see cref="PeriodicFileChannelBlock"/>.</param>
        /// <param name="isContinuous">A flag indicating whether this <see cref="PeriodicFileChannelBlock"/> is part of a sequential group.</param>
        public PeriodicFileChannelBlock(TimeSpan startTime, int numberOfSamples, long offset, int dataLength, TimeSpan samplingInterval, bool isContinuous = true)
            : base(startTime, numberOfSamples, offset, dataLength)
        {
            // A positive interval is required so EndTime falls on or after StartTime whenever
            // there is at least one sample.
            if (samplingInterval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(samplingInterval), "Must be greater than zero.");
            }

            // EndTime is the time of the last sample, not one interval past it; 10 samples at 10
            // ms starting at 0 end at 90 ms.
            EndTime = startTime + samplingInterval.Multiply(numberOfSamples - 1);
            SamplingInterval = samplingInterval;
            IsContinuous = isContinuous;
        }
    }
}
