/*
 * Reads a bit-field calibration definition from a stream. The caller passes in the raw and
 * calibrated numeric types, so this method does not read them.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBitFieldCalibrationDefinitionReader
{
    IBitFieldCalibrationDefinition Read(
        NumericDataType rawDataType, 
        NumericDataType calibratedDataType,
        IStreamReader streamReader);
}
