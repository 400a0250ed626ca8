/*
 * Immutable drag run: a time range, with an optional last completed event time and duration.
 */
using System;
using Qualefen.Data;

namespace GalriRa.Overlays.Performance.Osprey.Drag;

public readonly record struct DragRun(
    TimeRange RunTimeRange,
    TimeSpan? LastCompletedEvent = null,
    TimeSpan? Duration = null);
