/*
 * Writes one rate definition to a stream writer.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IRateDefinitionWriter
{
    void Write(IRateDefinition rateDefinition, IStreamWriter streamWriter);
}
