/*
 * Delegate that creates the performance-timers list overlay from readDatum.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using Autofac;

using GalriRa.Tags.Overlays;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IPerformanceTimersOverlay PerformanceTimersOverlayFactory(bool readDatum);
}
