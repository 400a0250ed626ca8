/*
 * Channel id and raw type; the full channel properties are resolved through the parent telemetry
 * data definition.
 */
namespace GalriRa.Mp4.v5.Telemetry;

public interface IChannelDefinition
{
    ushort Id { get; }

    NumericDataType RawDataType { get; }

    IChannelProperties GetChannel(ITelemetryDataDefinition parent);
}
