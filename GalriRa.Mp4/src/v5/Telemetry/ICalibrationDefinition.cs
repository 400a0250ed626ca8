/*
 * Base calibration made up of a kind tag plus raw and calibrated numeric types.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry;

public interface ICalibrationDefinition
{
    CalibrationDefinitionType Type { get; }

    NumericDataType RawDataType { get; }
    NumericDataType CalibratedDataType { get; }
}
