/*
 * Delegate that creates an odometer overlay; like most factories here, it takes only readDatum.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Schema;
using GalriRa.Tags.Overlays.Schema;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IOdometerOverlay OdometerOverlayFactory(bool readDatum);
}
