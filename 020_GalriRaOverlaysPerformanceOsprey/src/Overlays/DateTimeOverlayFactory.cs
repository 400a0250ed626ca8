using GalriRa.Drawing;
using GalriRa.Overlays.Layout;

using GalriRa.GuiElement;
using Autofac;
using GalriRa.Drawing.Elements.Textual;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using GalriRa.AnalysisEngine.Binding;
using Qualefen.Abstraction;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the date/time overlay, which exposes a DateTime and a TwelveHourClock flag.
    /// </summary>
    public delegate IDateTimeOverlay DateTimeOverlayFactory(bool readDatum);
}
