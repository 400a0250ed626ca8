/*
 * Overlay exposing the current and previous lap times, both nullable, so either may be absent.
 */
using GalriRa.Overlays.Layout;
using System;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;

using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface ILapTimeOverlay : IOverlay
    {
        TimeSpan? LapTime { get; }
        TimeSpan? PreviousLapTime { get; }

    }
}
