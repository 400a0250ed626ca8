/*
 * Describes an analysis session that holds a primary span and a datum span, each built from an
 * outing. It also holds notifiable settings for domain mode, unit scheme and channel data domain
 * configuration. Span contexts, track error states and the time region calculation mode are
 * exposed read-only. The mode is supplied through UpdateTimeRegionsAsync, and every mutating
 * operation is asynchronous and can be cancelled.
 */
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IAnalysisSession
    {
        INotifiableValue<DomainType> DomainMode { get; }
        /// <summary>
        /// Read-only here, unlike DomainMode and UnitSchemeTag; the mode is passed in through
        /// UpdateTimeRegionsAsync.
        /// </summary>
        IReadOnlyNotifiableValue<AnalysisTimeRegionCalculationMode> TimeRegionCalculationMode { get; }
        INotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }
        
        IReadOnlyNotifiableValue<IAnalysisOutingsTrackErrorStates> OutingsTrackErrorStates { get; }
        /// <summary>
        /// Exposed read-only and replaced through the update and clear methods for the datum span.
        /// </summary>
        IReadOnlyNotifiableValue<IOutingDataSpanContext> DatumSpan { get; }
        /// <summary>
        /// Exposed read-only and replaced through the update and clear methods for the primary
        /// span.
        /// </summary>
        IReadOnlyNotifiableValue<IOutingDataSpanContext> PrimarySpan { get; }
        
        /// <summary>
        /// The comparison repositories are exposed directly, and their loads take both outing data
        /// spans as explicit arguments.
        /// </summary>
        IChannelComparisonContextRepository ChannelComparisonContextRepository { get; }
        ISubRangeStatisticComparisonContextRepository SubRangeStatisticComparisonContextRepository { get; }
        
        INotifiableValue<IChannelDataDomainConfiguration> ChannelDataDomainConfiguration { get; }
        
        Task UpdateDatumSpanAsync(IOuting outing, CancellationToken cancellationToken = default);
        Task ClearDatumSpanAsync(CancellationToken cancellationToken = default);
        
        Task UpdatePrimarySpanAsync(IOuting outing, CancellationToken cancellationToken = default);
        Task ClearPrimarySpanAsync(CancellationToken cancellationToken = default);
        
        Task ResetAsync(CancellationToken cancellationToken = default);
        
        Task UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default);

        Task TryReloadTracksAsync(CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Sets both spans in one call, taking the primary outing first and the datum outing
        /// second.
        /// </summary>
        Task UpdatePrimaryAndDatumSpansAsync(IOuting primaryOuting, IOuting datumOuting, CancellationToken cancellationToken = default);
    }
}
