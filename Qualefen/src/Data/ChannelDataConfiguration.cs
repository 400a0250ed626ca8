/*
 * Holds immutable settings for one channel: its tag, name, interval, interpolation mode, and
 * source and converted unit tags. The constructor rejects a null or blank tag or name. It works
 * out once whether conversion is needed.
 */
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;

namespace Qualefen.Data
{
    public class ChannelDataConfiguration : IChannelDataConfiguration
    {
        public ChannelDataConfiguration(string channelTag, string name, TimeSpan interval, InterpolationMode interpolationMode, UnitTag unitTag, UnitTag convertedUnitTag)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            name.ThrowIfNullOrWhiteSpace(nameof(name));

            ChannelTag = channelTag;
            Name = name;
            Interval = interval;
            InterpolationMode = interpolationMode;
            UnitTag = unitTag;
            ConvertedUnitTag = convertedUnitTag;

            // Compared with != on UnitTag, so identical source and converted unit tags leave
            // RequiresConversion false.
            RequiresConversion = UnitTag != ConvertedUnitTag;
        }

        public string ChannelTag { get; }

        public string Name { get; }

        public TimeSpan Interval { get; }

        public InterpolationMode InterpolationMode { get; }

        public UnitTag UnitTag { get; }

        public UnitTag ConvertedUnitTag { get; }

        public bool RequiresConversion { get; }
    }
}
