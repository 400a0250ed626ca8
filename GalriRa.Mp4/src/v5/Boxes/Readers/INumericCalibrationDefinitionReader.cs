/*
 * Reads a numeric calibration definition from a stream, given raw and calibrated numeric types
 * supplied by the caller.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface INumericCalibrationDefinitionReader
{
    INumericCalibrationDefinition Read(NumericDataType rawDataType, NumericDataType calibratedDataType, 
        IStreamReader streamReader);
}
