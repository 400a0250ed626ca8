/*
 * Converts one channel's properties into a document-model channel, whereas the bit-field converter
 * returns a ChannelBundle instead.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface INumericCalibrationDefinitionConverter
{
    IChannel Convert(
        IChannelProperties channelProperties,
        ITelemetryDataDefinition telemetryDataDefinition
    );
}
