/*
 * Defines how single-value and time series measurement requesters for a channel are obtained, each
 * from a matching configuration.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelRequesterRepository
    {
        /// <summary>
        /// Unlike the comparison lookups, this returns the requester directly, with no success
        /// flag.
        /// </summary>
        Task<IChannelValueRequester> GetValueRequesterAsync(IChannelDataUnitConfiguration channelDataUnitConfiguration,
                                                            CancellationToken cancellationToken = default);
        
        
        /// <summary>
        /// This overload takes a fixed-interval configuration.
        /// </summary>
        Task<IChannelTimeSeriesRequester<IMeasurement>> GetTimeSeriesRequesterAsync(IChannelTimeSeriesIntervalConfiguration channelTimeSeriesIntervalConfiguration, 
                                                                                    CancellationToken cancellationToken = default);
        
        /// <summary>
        /// This overload takes a calculated-interval configuration and yields the same measurement
        /// time series requester type.
        /// </summary>
        Task<IChannelTimeSeriesRequester<IMeasurement>> GetTimeSeriesRequesterAsync(IChannelTimeSeriesCalculatedIntervalConfiguration channelTimeSeriesCalculatedIntervalConfiguration,
                                                                                    CancellationToken cancellationToken = default);

    }
}
