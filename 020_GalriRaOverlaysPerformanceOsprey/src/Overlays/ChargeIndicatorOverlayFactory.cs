using GalriRa.Overlays.Layout;


using GalriRa.Tags.Overlays.Schema;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.Overlays.Performance.Common;
using GalriRa.Drawing;

using GalriRa.GuiElement;
using Autofac;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Overlays;
using GalriRa.UI.Abstraction.Input;
using GalriRa.AnalysisEngine.Binding;
using Qualefen.Extensions;
using Qualefen.Abstraction;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the overlay that exposes ChargePlusActive. Like the other overlay factories here, it
    /// takes readDatum as its only argument.
    /// </summary>
    public delegate IChargeIndicatorOverlay ChargeIndicatorOverlayFactory(bool readDatum);
}
