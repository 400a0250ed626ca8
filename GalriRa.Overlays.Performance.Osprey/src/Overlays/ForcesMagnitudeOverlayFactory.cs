/*
 * Delegate that creates a force-magnitude overlay from the readDatum flag alone.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IForcesMagnitudeOverlay ForcesMagnitudeOverlayFactory(bool readDatum);
}
