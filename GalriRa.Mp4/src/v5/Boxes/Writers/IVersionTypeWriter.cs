/*
 * Writes a System.Version to a stream, with the same shape as IFormatVersionWriter.
 */
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IVersionTypeWriter
{
    void Write(Version version, IStreamWriter streamWriter);
}
