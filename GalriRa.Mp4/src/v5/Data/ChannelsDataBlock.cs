using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Data
{
    /// <summary>
    /// A collection of <see cref="ChannelDataPoint"/> samples for a group of channels.
    /// </summary>
    public record ChannelsDataBlock(IReadOnlyList<ChannelDataPoint> ChannelDataSamples) : DataBlock(DataBlockType.Channel);
}
