/*
 * Derives a TrackDirection value from a sequence of GPS points.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackDirectionCalculator
{
    TrackDirection Calculate(IEnumerable<IGpsPoint> points);
}
