/*
 * Reads a System.Version value from a stream.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IFormatVersionReader
{
    Version Read(IStreamReader streamReader);
}
