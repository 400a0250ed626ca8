/*
 * Delegate creating an owned analysis data provider repository from a data span context and an
 * optional datum data span context.
 */
using Autofac.Features.OwnedInstances;
using GalriRa.AnalysisEngine.Presenter.Contexts;

namespace GalriRa.Overlays.Providers
{
    public delegate Owned<IOverlayAnalysisDataProviderRepository> DatumOverlayAnalysisDataProviderRepositoryFactory(IOutingDataSpanContext dataSpanContext, IOutingDataSpanContext datumDataSpanContext = null);
}
