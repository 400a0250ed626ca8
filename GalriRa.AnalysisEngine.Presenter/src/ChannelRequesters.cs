/*
 * Declares three factories that build channel configurations from a tag, its aliased form and a
 * unit tag. Two of them build time series configurations over a notifiable time range scope. They
 * differ only in how the sampling interval is given: as a fixed TimeSpan, or as a function that
 * maps one TimeSpan to another. The third builds a configuration with no scope or interval, for
 * single values.
 */
using System;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IChannelTimeSeriesIntervalConfiguration ChannelTimeSeriesIntervalConfigurationFactory(String tag,
                                                                                                  String aliasedTag,
                                                                                                  INotifiableValue<ITimeRange> scope,
                                                                                                  TimeSpan interval,
                                                                                                  UnitTag unitTag);
    
    /// <summary>
    /// The interval is passed as a function, so the configuration holds a calculator rather than
    /// one stored TimeSpan.
    /// </summary>
    public delegate IChannelTimeSeriesCalculatedIntervalConfiguration ChannelTimeSeriesCalculatedIntervalConfigurationFactory(String tag,
                                                                                                                              String aliasedTag,
                                                                                                                              INotifiableValue<ITimeRange> scope,
                                                                                                                              Func<TimeSpan, TimeSpan> intervalCalculator,
                                                                                                                              UnitTag unitTag);

    /// <summary>
    /// This is the configuration type that IChannelRequesterRepository.GetValueRequesterAsync takes
    /// for single-value requesters.
    /// </summary>
    public delegate IChannelDataUnitConfiguration ChannelDataUnitConfigurationFactory(String tag,
                                                                                           String aliasedTag,
                                                                                           UnitTag unitTag);
}
