/*
 * Swaps Clockwise and Anticlockwise; any other direction value, including undefined ones, is
 * returned unchanged.
 */
namespace GalriRa.Geo.Tracks;

public static class TrackDirectionExtensions
{
    public static TrackDirection TryInvert(this TrackDirection trackDirection) => trackDirection switch
    {
        TrackDirection.Clockwise => TrackDirection.Anticlockwise,
        TrackDirection.Anticlockwise => TrackDirection.Clockwise,
        _ => trackDirection
    };
}
