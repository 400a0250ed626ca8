/*
 * Overlay holding the list of individual timer overlays currently shown and a current time. Unlike
 * the elapsed and lap times, this time is not nullable.
 */
using GalriRa.Overlays.Layout;
using System;
using System.Collections.Generic;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IPerformanceTimersOverlay : IOverlay
    {
        IList<IPerformanceTimerOverlay> CurrentOverlays { get; }
        TimeSpan CurrentTime { get; }

    }
}
