/*
 * Delegate creating an owned analysis value provider for a channel tag within an outing data span
 * context.
 */
using GalriRa.AnalysisEngine.Presenter.Contexts;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Providers
{
    public delegate Owned<IOverlayAnalysisValueProvider> OverlayAnalysisValueProviderFactory(string channelTag, IOutingDataSpanContext
        outingDataSpanContext);
}
