/*
 * An aperiodic block whose end time is given explicitly and must not come before its start time;
 * equal times are accepted. The base constructor runs first, so a non-positive sample count is
 * rejected before the time check.
 */
using System;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicFileChannelBlock : FileChannelBlock, IAperiodicFileChannelBlock
    {
        public AperiodicFileChannelBlock(TimeSpan startTime, TimeSpan endTime, int numberOfSamples, long offset, int dataLength) : base(startTime, numberOfSamples, offset, dataLength)
        { 
            if (endTime < startTime)
            {
                throw new ArgumentOutOfRangeException(nameof(endTime), string.Format("Must be at least {0}.", startTime));
            }
            
            EndTime = endTime;
        }
    }
}
