/*
 * Writes a System.Version to a stream writer, mirroring the signature of IFormatVersionReader.
 */
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IFormatVersionWriter
{
    void Write(Version version, IStreamWriter streamWriter);
}
