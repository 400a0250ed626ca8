/*
 * Flags for track travel direction; Both sets the clockwise and anticlockwise bits.
 */
namespace GalriRa.Geo.Tracks
{
    using System;
    [Flags]
    public enum TrackDirection
    {
        None = 0,
        Clockwise = 1 << 0,
        Anticlockwise = 1 << 1,

        Both = Clockwise | Anticlockwise
    }
}
