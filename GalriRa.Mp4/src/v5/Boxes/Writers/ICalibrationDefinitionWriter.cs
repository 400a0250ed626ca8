/*
 * Writes a calibration definition of either CalibrationDefinitionType to a stream writer.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface ICalibrationDefinitionWriter
{
    void Write(ICalibrationDefinition calibrationDefinition, IStreamWriter streamWriter);
}
