/*
 * Base for channel blocks that hold a start time and a positive sample count; zero or negative
 * counts throw. EndTime has a protected setter and stays TimeSpan.Zero unless a derived class,
 * such as AperiodicFileChannelBlock, assigns it.
 */
using System;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Data
{
    public abstract class ChannelBlock : IChannelBlock
    {
        protected ChannelBlock(TimeSpan startTime, int numberOfSamples)
        {
            if (numberOfSamples <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfSamples), "Must be zero or greater.");
            }

            StartTime = startTime;
            NumberOfSamples = numberOfSamples;
        }

        public TimeSpan StartTime { get; }

        public TimeSpan EndTime { get; protected set; }

        public int NumberOfSamples { get; }
    }
}
