/*
 * Delegate that creates a lap-time overlay; only readDatum is passed in.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Overlays;
using Autofac;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate ILapTimeOverlay LapTimeOverlayFactory(bool readDatum);
}
