using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.UI.Abstraction.Input;
using Autofac;
using GalriRa.AnalysisEngine.Binding;
using GalriRa.Tags.Overlays;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using Qualefen.Abstraction;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the traction mode overlay, whose Mode is a bare int with no range enforced by the
    /// interface.
    /// </summary>
    public delegate IPerformanceTractionModeOverlay PerformanceTractionModeOverlayFactory(bool readDatum);
}
