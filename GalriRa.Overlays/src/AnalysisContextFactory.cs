/*
 * Delegate that builds an analysis context from an outing data span context.
 */
using GalriRa.AnalysisEngine.Presenter.Contexts;

namespace GalriRa.Overlays
{
    public delegate IAnalysisContext AnalysisContextFactory(IOutingDataSpanContext outingDataSpanContext);
}
