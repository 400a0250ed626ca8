/*
 * Collects the timestamps of every event in the outing's 0-60 mph start event group, in the
 * group's own order. It returns an empty list when the outing has no event groups or no such
 * group, and throws when the context is null.
 */
using System;
using System.Collections.Generic;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public static class DragRunsHelper
    {
        public static IReadOnlyCollection<TimeSpan> CalulateStartTimes(IOverlayPlaybackContext context)
        {
            context.ThrowIfNull(nameof(context));
            var result = new List<TimeSpan>();
            var eventGroups = context.Outing.EventGroups;

            if (eventGroups is not null && eventGroups.TryGet("com.qualefen.event.performance.0-60mph.start") is (true, var group))
            {
                foreach (var record in group.Events)
                {
                    result.Add(record.Timestamp);
                }
            }

            return result;
        }
    }
}
