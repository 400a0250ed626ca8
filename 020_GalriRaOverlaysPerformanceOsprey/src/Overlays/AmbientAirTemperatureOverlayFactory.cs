using GalriRa.AnalysisEngine.Binding;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;

using GalriRa.Tags.Schema;
using Qualefen.Abstraction;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the ambient temperature overlay; its Temperature is read together with its Unit.
    /// </summary>
    public delegate IAmbientAirTemperatureOverlay AmbientAirTemperatureOverlayFactory(bool readDatum);
}
