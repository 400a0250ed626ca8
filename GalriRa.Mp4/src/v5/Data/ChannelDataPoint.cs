using System;
using GalriRa.DataAccess;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data
{
    /// <summary>
    /// The most granular-level of recording stored within a <see cref="ChannelsDataBlock"/>. A <see cref="ChannelDataPoint"/> includes
    /// the actual recorded <see cref="IChannelReading"/> value for the point, plus metadata and conversions applied to represent it. A
    /// <see cref="ChannelDataPoint"/> type-erases any numeric specifics as it holds a reference to an <see cref="IChannelReading"/>.
    /// </summary>
    public record ChannelDataPoint(IChannelReading ChannelReading, TimeSpan Interval, IChannelDefinition ChannelDefinition, IChannelProperties ChannelProperties);
}
