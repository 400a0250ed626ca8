/*
 * Overlay exposing the DateTime to show and whether to present it on a twelve-hour clock.
 */
using GalriRa.Overlays.Layout;
using System;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IDateTimeOverlay:IOverlay
    { 
        DateTime DateTime { get; }
        bool TwelveHourClock { get;  }

    }
}
