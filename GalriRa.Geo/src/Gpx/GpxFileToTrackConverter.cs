/*
 * Turns GPX data from a file path or an open stream into an ITrack. The stream is wrapped in an
 * IXmlReader from the factory, and that reader is handed to the GPX track parser. Each path
 * overload opens the file through IFiles, delegates to the matching stream overload and disposes
 * the stream once parsing returns. One overload pair requires a non-blank name and lets the parser
 * pick the track id. The other pair takes an explicit track id and an optional name.
 */
using GalriRa.Geo.Gpx.Parsers;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Xml;
using System;
using System.IO;

namespace GalriRa.Geo.Gpx
{
  public sealed class GpxFileToTrackConverter
    : IGpxFileToTrackConverter
  {
    private readonly IGpxTrackParser m_gpxTrackParser;
    private readonly IXmlReaderFactory m_xmlReaderFactory;
    private readonly IFiles m_files;

    public GpxFileToTrackConverter(IGpxTrackParser gpxTrackParser,
                                   IXmlReaderFactory xmlReaderFactory,
                                   IFiles files)
    {
      m_xmlReaderFactory = xmlReaderFactory.ThrowIfNull(nameof(xmlReaderFactory));
      m_gpxTrackParser = gpxTrackParser.ThrowIfNull(nameof(gpxTrackParser));
      m_files = files.ThrowIfNull(nameof(files));
    }

    public ITrack Convert(string filePath, string name, Guid userId)
    {
      filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));
      name.ThrowIfNullOrWhiteSpace(nameof(name));

      // The stream is closed as soon as the delegated call returns, so the parser must already
      // have read all it needs.
      using (Stream stream = m_files.OpenRead(filePath))
      {
        return Convert(stream, name, userId);
      }
    }

    /// <summary>
    /// The caller keeps ownership of the stream; it is not closed here.
    /// </summary>
    public ITrack Convert(Stream stream, string name, Guid userId)
    {
      stream.ThrowIfNull(nameof(stream));
      name.ThrowIfNullOrWhiteSpace(nameof(name));

      IXmlReader xmlReader = m_xmlReaderFactory.Create(stream);
      return m_gpxTrackParser.ReadContent(xmlReader, userId, name: name);
    }

    public ITrack Convert(string filePath, Guid userId, Guid trackId, string? name = null)
    {
      filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

      using (Stream stream = m_files.OpenRead(filePath))
      {
        return Convert(stream, userId, trackId, name);
      }
    }

    public ITrack Convert(Stream stream, Guid userId, Guid trackId, string? name = null)
    {
      stream.ThrowIfNull(nameof(stream));

      IXmlReader xmlReader = m_xmlReaderFactory.Create(stream);
      return m_gpxTrackParser.ReadContent(xmlReader, userId, trackId, name);
    }
  }
}
