/*
 * Delegate that creates a longitudinal G overlay from the readDatum flag alone.
 */
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Layout;
using Autofac;

using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate ILongitudinalGOverlay LongitudinalGOverlayFactory(bool readDatum);
}
