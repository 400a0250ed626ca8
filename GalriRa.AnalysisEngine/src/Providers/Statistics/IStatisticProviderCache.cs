/*
 * Caches statistic providers by descriptor. It has a try-get, a get-or-add and a lookup of the
 * sibling providers of a descriptor.
 */
using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface IStatisticProviderCache
{
    bool TryGetValue(IStatisticDescriptor key, out IStatisticProvider value);
    IEnumerable<IStatisticProvider> GetSiblings(IStatisticDescriptor statisticDescriptor);

    IStatisticProvider GetOrAdd(
        IStatisticDescriptor key,
        IStatisticProvider value);
}
