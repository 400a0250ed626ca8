/*
 * Delegate that creates a channel definition from a ushort id and a raw data type.
 */
namespace GalriRa.Mp4.v5.Telemetry;

public delegate IChannelDefinition ChannelDefinitionFactory(ushort id, NumericDataType dataType);
