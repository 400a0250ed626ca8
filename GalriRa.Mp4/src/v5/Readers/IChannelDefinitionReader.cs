/*
 * Reads one channel definition from a stream with no extra context.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Readers;

public interface IChannelDefinitionReader
{
    IChannelDefinition Read(
        IStreamReader streamReader
    );
}
