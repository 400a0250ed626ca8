/*
 * Delegate that creates a performance traction mode overlay; its single parameter is the readDatum
 * flag.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using Autofac;
using GalriRa.Tags.Overlays;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IPerformanceTractionModeOverlay PerformanceTractionModeOverlayFactory(bool readDatum);
}
