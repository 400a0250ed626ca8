/*
 * Declares a factory that builds a statistic requester repository for one outing data provider.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IStatisticRequesterRepository StatisticRequesterRepositoryFactory(IOutingDataProvider outingDataProvider);
}
