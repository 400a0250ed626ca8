using GalriRa.Drawing.Elements.Textual;
using GalriRa.Drawing.Styles;
using GalriRa.GuiElement;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.Common;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Tags.Overlays.Schema;
using Autofac;

using GalriRa.AnalysisEngine.Binding;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using Qualefen.Abstraction;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the overlay that holds the list of current timer overlays and a non-nullable
    /// CurrentTime.
    /// </summary>
    public delegate IPerformanceTimersOverlay PerformanceTimersOverlayFactory(bool readDatum);
}
