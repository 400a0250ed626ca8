/*
 * Writes a bit-field calibration definition to a stream. The reader for this type receives the raw
 * and calibrated types as separate arguments.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBitFieldCalibrationDefinitionWriter
{
    void Write(IBitFieldCalibrationDefinition bitFieldCalibrationDefinition, IStreamWriter streamWriter);
}
