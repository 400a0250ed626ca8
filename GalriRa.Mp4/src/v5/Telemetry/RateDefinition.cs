/*
 * Groups the channels sampled at one fixed interval, keyed and sorted by channel id. The
 * constructor rejects a null list, a non-positive interval and repeated ids. HasDataAt tells
 * whether a sample of this rate falls at a given time.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class RateDefinition : IRateDefinition
    {
        public RateDefinition(TimeSpan interval, IEnumerable<IChannelDefinition> channelDefinitions)
        {
            if (channelDefinitions == null)
            {
                throw new ArgumentNullException(nameof(channelDefinitions));
            }
            if (interval <= TimeSpan.Zero)
            {
                throw new TelemetryDataDefinitionException("interval must be positive.");
            }

            Interval = interval;

            var d = new SortedDictionary<ushort, IChannelDefinition>();
            foreach (var channelDefinition in channelDefinitions)
            {
                if (d.ContainsKey(channelDefinition.Id))
                {
                    throw new TelemetryDataDefinitionException($"{nameof(channelDefinitions)} has multiple elements of id {channelDefinition.Id}.");
                }
                d[channelDefinition.Id] = channelDefinition;
            }
            ChannelDefinitions = d;
        }
        public bool HasDataAt(TimeSpan timestamp)
        {
            return HasDataAt(timestamp.Ticks);
        }

        public bool HasDataAt(long timestamp)
        {
            // A time has data when it is an exact multiple of the interval in ticks. With a 10 ms
            // interval (100,000 ticks), 30 ms gives true and 25 ms gives false, and zero always
            // gives true.
            return (timestamp % Interval.Ticks) == 0;
        }

        #region IRateDefinition Members

        public TimeSpan Interval { get; }
        public IReadOnlyDictionary<ushort, IChannelDefinition> ChannelDefinitions { get; }

        #endregion
    }
}
