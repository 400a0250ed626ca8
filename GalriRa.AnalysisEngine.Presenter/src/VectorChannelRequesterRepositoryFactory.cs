/*
 * Declares a factory that builds a vector channel requester repository for one outing data span.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IVectorChannelRequesterRepository VectorChannelRequesterRepositoryFactory(IOutingDataSpan outingDataSpan);
}
