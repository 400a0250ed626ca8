/*
 * Defines how value and time series requesters for a vector channel are obtained from its units
 * configuration.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IVectorChannelRequesterRepository
    {
        Task<IVectorChannelValueRequester> GetValueRequesterAsync(IVectorChannelUnitsConfiguration configuration,
                                                                  CancellationToken cancellationToken = default);

        /// <summary>
        /// The scope is passed separately, and the interval is optional and defaults to null, so
        /// callers may omit it. The result carries vector measurements rather than scalar ones.
        /// </summary>
        Task<IChannelTimeSeriesRequester<IVectorMeasurement>> GetTimeSeriesRequesterAsync(IVectorChannelUnitsConfiguration configuration,
                                                                                          INotifiableValue<ITimeRange> scope,
                                                                                          TimeSpan? interval = default,
                                                                                          CancellationToken cancellationToken = default);
    }
}
