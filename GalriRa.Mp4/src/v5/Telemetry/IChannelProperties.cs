/*
 * Channel id, tag, quantity id and calibration. Obtaining its QuantityTag requires the parent
 * telemetry data definition.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IChannelProperties
{
    ushort Id { get; }

    string Tag { get; }

    ushort QuantityId { get; }

    ICalibrationDefinition Calibration { get; }

    QuantityTag GetQuantityTag(ITelemetryDataDefinition parent);
}
