/*
 * Writes one rate table to a stream writer.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IRateTableWriter
{
    void Write(IRateTable rateTable, IStreamWriter streamWriter);
}
