/*
 * Writes one channel's properties to a stream writer.
 */
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IChannelPropertiesWriter
{
    void Write(IChannelProperties channelProperties, IStreamWriter streamWriter);
}
