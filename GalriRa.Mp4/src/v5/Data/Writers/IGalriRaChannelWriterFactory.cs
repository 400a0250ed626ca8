/*
 * Creates a typed channel writer from channel properties, an interval and the target outing. T
 * must be a value type, and bufferSize defaults to 4096.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data.Writers;

public interface IGalriRaChannelWriterFactory
{
    IGalriRaChannelWriter<T> Create<T>(
        IChannelProperties channelProperties,
        System.TimeSpan interval,
        IOuting outing,
uint bufferSize = 4096
    ) where T : struct;
}
