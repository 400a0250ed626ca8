/*
 * Delegate that creates an IActiveHandlingOverlay from readDatum alone, the single-flag shape
 * shared by most overlay factories in this namespace.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;

using Autofac;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Overlays;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;
using GalriRa.Overlays.Performance.Common;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate IActiveHandlingOverlay ActiveHandlingOverlayFactory(bool readDatum);
}
