/*
 * Reads one rate definition from a stream with no extra context.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Readers;

public interface IRateDefinitionReader
{
    IRateDefinition Read(
        IStreamReader streamReader
    );
}
