/*
 * Reads a calibration definition from a stream, given the raw numeric type supplied by the caller.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface ICalibrationDefinitionReader
{
    ICalibrationDefinition Read(NumericDataType rawDataType, IStreamReader streamReader);
}
