/*
 * Builds a track for a user from a GPX file path or stream; one pair of overloads requires a name,
 * the other takes an explicit track id with an optional name.
 */
using GalriRa.Geo.Tracks;

namespace GalriRa.Geo.Gpx;

public interface IGpxFileToTrackConverter
{
    ITrack Convert(string filePath, string name, Guid userId);
    ITrack Convert(Stream stream, string name, Guid userId);
    ITrack Convert(string filePath, Guid userId, Guid trackId, string? name = null);
    ITrack Convert(Stream stream, Guid userId, Guid trackId, string? name = null);
}
