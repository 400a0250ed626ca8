using GalriRa.Drawing.Elements.Textual;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using Autofac;
using GalriRa.AnalysisEngine.Binding;
using Qualefen.Extensions;
using Qualefen.Abstraction;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the lap time overlay; both of its times may be null.
    /// </summary>
    public delegate ILapTimeOverlay LapTimeOverlayFactory(bool readDatum);
}
