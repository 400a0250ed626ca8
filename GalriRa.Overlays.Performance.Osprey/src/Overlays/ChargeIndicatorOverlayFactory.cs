/*
 * Delegate that creates a charge indicator overlay; like its sibling factories, it takes only
 * readDatum.
 */
using GalriRa.Overlays.Layout;


using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Common;
using GalriRa.Drawing;

using Autofac;
using GalriRa.Tags.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IChargeIndicatorOverlay ChargeIndicatorOverlayFactory(bool readDatum);
}
