using GalriRa.AnalysisEngine.Binding;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Layout.ViewModels;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Abstraction;
using GalriRa.Overlays.Performance.Osprey.Overlays.Views;
using GalriRa.UI.Abstraction.Input;
using Autofac;
using GalriRa.Overlays.Performance.Common;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// Creates the forces magnitude overlay, which exposes a single G value.
    /// </summary>
    public delegate IForcesMagnitudeOverlay ForcesMagnitudeOverlayFactory(bool readDatum);
}
