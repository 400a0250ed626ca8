/*
 * Overlay exposing an elapsed time; the TimeSpan is nullable, so consumers must handle a missing
 * value.
 */
using GalriRa.Overlays.Layout;
using System;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IElapsedTimeOverlay : IOverlay
    {
        TimeSpan? ElapsedTime { get; }

    }
}
