/*
 * Delegate that creates an ambient air temperature overlay; its only input is the readDatum flag.
 */
using GalriRa.Overlays.Layout;

using GalriRa.Tags.Schema;
using GalriRa.Tags.Overlays;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IAmbientAirTemperatureOverlay AmbientAirTemperatureOverlayFactory(bool readDatum);
}
