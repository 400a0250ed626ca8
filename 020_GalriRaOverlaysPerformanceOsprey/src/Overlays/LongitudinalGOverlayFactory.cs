using GalriRa.Tags.Overlays.Schema;
using Qualefen.Abstraction;
using GalriRa.AnalysisEngine.Binding;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.UI.Abstraction.Input;
using Autofac;

using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the longitudinal G overlay. It is a different type from the forces magnitude one.
    /// </summary>
    public delegate ILongitudinalGOverlay LongitudinalGOverlayFactory(bool readDatum);
}
