using GalriRa.Drawing;
using GalriRa.Overlays.Layout;

using GalriRa.GuiElement;
using Autofac;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using GalriRa.AnalysisEngine.Binding;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Abstraction;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the overlay that reports the stability control and traction control flags. readDatum
    /// is its only creation argument.
    /// </summary>
    public delegate IActiveHandlingOverlay ActiveHandlingOverlayFactory(bool readDatum);
}
