/*
 * Reads a System.Version from a stream, with the same signature as IFormatVersionReader.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IVersionTypeReader
{
    Version Read(IStreamReader streamReader);
}
