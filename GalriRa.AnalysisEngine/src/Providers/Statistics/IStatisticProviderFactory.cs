/*
 * Creates a statistic provider from a descriptor, its input channels and a callback that yields
 * sibling providers.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Providers.Channels;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface IStatisticProviderFactory
{
    IStatisticProvider Create(
        IStatisticDescriptor descriptor, 
        IEnumerable<IChannelDataProvider> channels,
        Func<IEnumerable<IStatisticProvider>> siblings);
}
