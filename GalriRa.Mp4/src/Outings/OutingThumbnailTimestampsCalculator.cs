/*
 * Chooses the time window of an outing whose GPS trace is drawn as its thumbnail. It prefers the
 * span from the first lap start event to the first lap end event. If that fails it uses the first
 * two cached beacon timestamps, and otherwise the whole outing from zero to its duration.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using Qualefen.Extensions;

namespace GalriRa.Mp4.Outings
{
  public class OutingThumbnailTimestampsCalculator : IOutingThumbnailTimestampsCalculator
  {
    public (TimeSpan Start, TimeSpan End) Calculate(
      IOuting outing,
      IOutingUpdaterCache outingUpdaterCache)
    {
      outing.ThrowIfNull(nameof(outing));
      outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

      TimeSpan startTime = TimeSpan.Zero;
      TimeSpan endTime = outing.Duration;
      bool wasFound = false;

      IEventGroups eventGroups = outing.EventGroups;
      if (eventGroups != null)
      {
        // Both event groups must exist and each must hold at least one event. For example, a lap
        // start at 12 s and a lap end at 95 s give the window 12 s to 95 s.
        var (isLapStartEvent, lapStartEvent) = eventGroups.TryGet("com.qualefen.event.lap.start");
        if (isLapStartEvent)
        {
          var (isLapEndEvent, lapEndEvent) = eventGroups.TryGet("com.qualefen.event.lap.end");
          if (isLapEndEvent)
          {
            IEventRecord firstLapStart = lapStartEvent.Events?.FirstOrDefault();
            IEventRecord lastLapEnd = lapEndEvent.Events?.FirstOrDefault();
            if (firstLapStart != null && lastLapEnd != null)
            {
              startTime = firstLapStart.Timestamp;
              endTime = lastLapEnd.Timestamp;
              wasFound = true;
            }
          }
        }
      }

      if (!wasFound)
      {
        // We can't determine a start and end...so try to use the first and second beacon timestamps we can
        // find to create the track.
        if (outingUpdaterCache.BeaconTimestamps?.Count >= 2)
        {
          // With beacons at 30 s, 110 s and 190 s only the first two are used, giving 30 s to 110
          // s. A null list or a single beacon keeps the whole-outing window.
          startTime = outingUpdaterCache.BeaconTimestamps[0];
          endTime = outingUpdaterCache.BeaconTimestamps[1];
        }
      }

      return (startTime, endTime);
    }
  }
}
