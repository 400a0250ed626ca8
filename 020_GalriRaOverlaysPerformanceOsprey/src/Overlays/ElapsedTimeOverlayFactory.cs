using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.GuiElement;
using Autofac;

using GalriRa.AnalysisEngine.Binding;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using Qualefen.Abstraction;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the elapsed-time overlay; its ElapsedTime may have no value.
    /// </summary>
    public delegate IElapsedTimeOverlay ElapsedTimeOverlayFactory(bool readDatum);
}
