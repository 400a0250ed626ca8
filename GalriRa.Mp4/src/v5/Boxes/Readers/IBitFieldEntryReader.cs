/*
 * Reads one bit-field entry from a stream, using the given numeric type.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBitFieldEntryReader
{
    IBitFieldEntry Read(NumericDataType dataType, IStreamReader streamReader);
}
