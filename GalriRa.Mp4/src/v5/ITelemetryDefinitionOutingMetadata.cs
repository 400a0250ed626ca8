/*
 * Holds a channel collection and a bit-field channel collection together.
 */
using GalriRa.DataAccess.Documents.Collections;

namespace GalriRa.Mp4.v5;

public interface ITelemetryDefinitionOutingMetadata
{
    IChannels Channels { get; }

    IBitFieldChannels BitFieldChannels { get; }
}
