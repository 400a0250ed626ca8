/*
 * A factory delegate that creates overlay view models whose lifetime the caller owns.
 */
using Autofac.Features.OwnedInstances;

namespace GalriRa.Apps.ViewModels.Analysis
{
    /// <summary>
    /// Autofac's Owned wrapper makes the caller responsible for disposing the returned view model
    /// and its dependencies.
    /// </summary>
    public delegate Owned<IAnalysisOverlayViewModel> AnalysisOverlayViewModelFactory(bool readDatum);
}
