using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Schema;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.GuiElement;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using GalriRa.UI.Abstraction.Input;
using GalriRa.AnalysisEngine.Binding;
using Qualefen.Extensions;
using Qualefen.Abstraction;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the odometer overlay, whose Distance is only meaningful together with its Unit.
    /// </summary>
    public delegate IOdometerOverlay OdometerOverlayFactory(bool readDatum);
}
