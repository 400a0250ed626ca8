/*
 * Stores one statistic provider per descriptor and finds the providers whose descriptors read
 * overlapping source channels, which is how siblings of a single-channel provider can be found.
 * Keys are matched by the descriptors' own equality.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class StatisticProviderCache : IStatisticProviderCache
    {
        private readonly ConcurrentDictionary<IStatisticDescriptor, IStatisticProvider> m_statisticProviderCache =
            new ConcurrentDictionary<IStatisticDescriptor, IStatisticProvider>();

        public bool TryGetValue( IStatisticDescriptor key, out IStatisticProvider value )
        {
            return m_statisticProviderCache.TryGetValue( key, out value );
        }

        /// <summary>
        /// Returns a snapshot array of every cached provider whose descriptor shares at least one
        /// source channel tag (case-sensitive); the descriptor's own provider is included when it
        /// is cached, since it overlaps itself.
        /// </summary>
        public IEnumerable<IStatisticProvider> GetSiblings( IStatisticDescriptor statisticDescriptor )
        {
            if ( statisticDescriptor == null ) throw new ArgumentNullException( nameof( statisticDescriptor ) );

            var tagSet = new HashSet<string>( statisticDescriptor.SourceChannelTags );

            var siblings = m_statisticProviderCache
                           .Where( e => tagSet.Overlaps( e.Key.SourceChannelTags ) )
                           .Select( e => e.Value )
                           .ToArray();

            return siblings;
        }

        /// <summary>
        /// When a provider is already stored for an equal descriptor, the stored one is returned
        /// and value is dropped.
        /// </summary>
        public IStatisticProvider GetOrAdd( IStatisticDescriptor key, IStatisticProvider value )
        {
            return m_statisticProviderCache.GetOrAdd( key, value );
        }
    }
}
