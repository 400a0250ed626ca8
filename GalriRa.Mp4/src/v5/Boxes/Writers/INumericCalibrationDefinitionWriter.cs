/*
 * Writes a numeric calibration definition to a stream writer.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface INumericCalibrationDefinitionWriter
{
    void Write(INumericCalibrationDefinition numericCalibrationDefinition, IStreamWriter streamWriter);
}
