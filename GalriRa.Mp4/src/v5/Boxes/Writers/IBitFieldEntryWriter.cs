/*
 * Writes one bit-field entry to a stream writer.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBitFieldEntryWriter
{
    void Write(IBitFieldEntry bitFieldEntry, IStreamWriter streamWriter);
}
