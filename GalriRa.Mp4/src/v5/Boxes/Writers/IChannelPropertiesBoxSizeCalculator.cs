/*
 * Computes uint sizes for channel properties, bit fields and bit-field entries before they are
 * written.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IChannelPropertiesBoxSizeCalculator
{
    uint SizeOf(IChannelProperties channelProperties);

    uint SizeOf(IBitField bitField);

    uint SizeOf(IBitFieldEntry bitFieldEntry);
}
