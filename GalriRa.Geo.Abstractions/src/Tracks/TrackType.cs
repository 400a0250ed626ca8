/*
 * Obsolete track kinds replaced by TrackTypeTag; Circuit is 0 and Autocross is 1.
 */
using System;

namespace GalriRa.Geo.Tracks
{
    [Obsolete("Use TrackTypeTag instead.")]
    public enum TrackType
    {
        Circuit,
        Autocross
    }
}
