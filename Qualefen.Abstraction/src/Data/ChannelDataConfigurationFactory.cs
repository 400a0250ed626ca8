/*
 * Delegate that builds a channel configuration from tag, name, interval, interpolation mode and
 * two unit tags.
 */
using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    public delegate IChannelDataConfiguration ChannelDataConfigurationFactory(string channelTag, string name,
        TimeSpan interval, InterpolationMode interpolationMode, UnitTag unitTag, UnitTag convertedUnitTag);
}
