/*
 * Converts a whole collection of channel properties into one ChannelCollectionBundle, using the
 * telemetry data definition.
 */
using System.Collections.Generic;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IChannelPropertiesConverter
{
    ChannelCollectionBundle Convert(
        IEnumerable<IChannelProperties> channelPropertiesCollection,
        ITelemetryDataDefinition telemetryDataDefinition
    );
}
