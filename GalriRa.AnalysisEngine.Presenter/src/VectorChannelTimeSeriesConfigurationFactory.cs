/*
 * Declares the factory for a vector channel time series configuration; the interval argument may
 * be null.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IVectorChannelTimeSeriesConfiguration VectorChannelTimeSeriesConfigurationFactory(
        IVectorChannelUnitsConfiguration configuration,
        INotifiableValue<ITimeRange> scope,
        TimeSpan? interval);
}
