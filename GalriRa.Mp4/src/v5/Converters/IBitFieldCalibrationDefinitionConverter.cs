/*
 * Converts one channel's properties into a ChannelBundle, with the telemetry data definition as
 * context.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBitFieldCalibrationDefinitionConverter
{
    ChannelBundle Convert(
        IChannelProperties channelProperties,
        ITelemetryDataDefinition telemetryDataDefinition
    );
}
