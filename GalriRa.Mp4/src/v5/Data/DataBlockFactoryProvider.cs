/*
 * Delegate that produces a data block factory for a telemetry data definition.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data;

public delegate IDataBlockFactory DataBlockFactoryProvider(ITelemetryDataDefinition telemetryDataDefinition);
