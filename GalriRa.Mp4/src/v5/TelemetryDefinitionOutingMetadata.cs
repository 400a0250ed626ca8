/*
 * Immutable pair of the channel and bit-field channel collections for a telemetry definition; both
 * are required and set only at construction.
 */
using GalriRa.DataAccess.Documents.Collections;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5
{
    public class TelemetryDefinitionOutingMetadata : ITelemetryDefinitionOutingMetadata
    {
        public IChannels Channels { get; }
        public IBitFieldChannels BitFieldChannels { get; }

        public TelemetryDefinitionOutingMetadata(IChannels channels, IBitFieldChannels bitFieldChannels)
        {
            Channels = channels.ThrowIfNull(nameof(channels));
            BitFieldChannels = bitFieldChannels.ThrowIfNull(nameof(bitFieldChannels));
        }
    }
}
