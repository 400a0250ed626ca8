/*
 * Writes a whole track as GPX content to the given stream asynchronously.
 */
using GalriRa.Geo.Tracks;

namespace GalriRa.Geo.Gpx;

public interface ITrackToGpxFileConverter
{
    Task WriteAsync(Stream fileStream, ITrack track);
}
