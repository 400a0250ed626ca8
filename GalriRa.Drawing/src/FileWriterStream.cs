/*
 * Exposes SkiaSharp's file write stream under IFileWriterStream, passing the file path straight to
 * SKFileWStream.
 */
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace GalriRa.Drawing
{
  [ExcludeFromCodeCoverage]
  public class FileWriterStream : SKFileWStream, IFileWriterStream
  {
    public FileWriterStream(string filePath) : base(filePath) { }
  }
}
