/*
 * Delegate that creates channel properties from an id, a tag, a quantity id and a calibration.
 */
using GalriRa.Mp4.v5;

namespace GalriRa.Mp4.v5.Telemetry;

public delegate IChannelProperties ChannelPropertiesFactory(
    ushort id,
    string tag,
    ushort quantityId,
    ICalibrationDefinition calibration
    );
