/*
 * Reads one bit field from a stream, interpreting its values as the given type.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBitFieldReader
{
    IBitField Read(NumericDataType dataType, IStreamReader streamReader);
}
