/*
 * Delegate that produces a data block parser for a telemetry data definition.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data;

public delegate IDataBlockParser DataBlockParserFactory(ITelemetryDataDefinition telemetryDataDefinition);
