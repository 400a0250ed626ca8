/*
 * Defines how a statistic requester is obtained for a statistic configuration.
 * StatisticRequesterRepositoryFactory builds one repository per outing data provider.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IStatisticRequesterRepository
    {
        Task<IStatisticRequester> GetAsync(IStatisticConfiguration configuration, CancellationToken cancellationToken = default);
    }
}
