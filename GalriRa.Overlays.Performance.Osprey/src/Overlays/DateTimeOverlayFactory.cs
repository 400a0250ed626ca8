/*
 * Delegate that creates a date-time overlay from the readDatum flag.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;

using Autofac;
using GalriRa.Tags.Overlays;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IDateTimeOverlay DateTimeOverlayFactory(bool readDatum);
}
