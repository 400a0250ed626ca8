/*
 * Describes one outing as the presenter sees it. It exposes the outing record, display metadata
 * (name, creation time, distance and duration) and the data provider behind it. Initialisation and
 * property enumeration are asynchronous and can be cancelled. Statistics can be loaded either for
 * a time region or for a time range.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public interface IOutingDataContext
    {
        IOuting Outing { get; }
        String Name { get; }
        DateTime CreatedTime { get; }
        Double Distance { get; }
        TimeSpan Duration { get; }

        IOutingDataProvider DataProvider { get; }
        
        Task InitializeAsync(CancellationToken cancellationToken = default);
        IAsyncEnumerable<IOutingProperty> GetPropertiesAsync(CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Failure is reported through the Valid flag beside the requester rather than as an
        /// exception, so callers test Valid before they use Requester.
        /// </summary>
        Task<(Boolean Valid, IStatisticRequester Requester)> TryLoadTimeRegionStatisticAsync(IStatisticDescriptor descriptor, 
                                                                             StatisticCalculationTriggerFactory calculationTriggerFactory, 
                                                                             UnitTag unitTag, 
                                                                             ITimeRegion timeRegion, 
                                                                             CancellationToken cancellationToken = default);
        /// <summary>
        /// Follows the same Valid-plus-requester contract as the time region variant, but is scoped
        /// by a time range instead of a time region.
        /// </summary>
        Task<(Boolean Valid, IStatisticRequester Requester)> TryLoadTimeRangeStatisticAsync(IStatisticDescriptor descriptor, 
                                                                            StatisticCalculationTriggerFactory calculationTriggerFactory, 
                                                                            UnitTag unitTag, 
                                                                            Qualefen.Data.ITimeRange timeRange,
                                                                            CancellationToken cancellationToken = default);
    }
}
