/*
 * Writes one bit field to a stream; unlike the reader, it takes no NumericDataType.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBitFieldWriter
{
    void Write(IBitField bitField, IStreamWriter streamWriter);
}
