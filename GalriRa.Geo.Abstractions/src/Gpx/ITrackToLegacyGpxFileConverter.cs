/*
 * Writes a track definition as legacy GPX to a stream, with the name and an optional timestamp
 * passed separately.
 */
using GalriRa.Geo.Tracks;

namespace GalriRa.Geo.Gpx;

public interface ITrackToLegacyGpxFileConverter
{
    Task WriteAsync(Stream outputStream, ITrackDefinition trackDefinition, string trackName, DateTime? timestamp);
}
