/*
 * Delegate that creates an elapsed-time overlay; readDatum is its only parameter.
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
    public delegate IElapsedTimeOverlay ElapsedTimeOverlayFactory(bool readDatum);
}
