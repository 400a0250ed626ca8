/*
 * Holds a channel's time-ordered blocks and hands out one data provider per block, created on
 * demand and kept in a weak-reference cache keyed by block index. Lookups by time go through a
 * block finder. Each thread remembers its last provider, so repeated queries inside the same block
 * skip the search. Neighbor providers are built on top of the plain providers and cached
 * separately under the same index. Reset drops both caches and every thread's remembered provider
 * at once.
 */
using Qualefen;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	public abstract class ChannelBlockDataProviderRepository<TBlock, TCalibratedValue> : DisposableBase, IChannelBlockDataProviderRepository<TCalibratedValue>, IChannelBlockDataProviderRepository, IChannelBlockProvider
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
		where TBlock : IChannelBlock
	{
		#region Fields

		private readonly IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<TCalibratedValue>> m_neighborCache;
		private readonly IChannelBlockFinder m_channelBlockFinder;
		private readonly INeighborChannelBlockDataProviderFactory m_neighborChannelBlockDataProviderFactory;

		/// <summary>
		/// Shared, stateless delegates used to create fresh ThreadLocal slots whenever ResetRecents
		/// runs.
		/// </summary>
		private static readonly Func<System.Threading.ThreadLocal<IChannelBlockDataProvider<TCalibratedValue>>> s_recentProviderFactory = () => new ThreadLocal<IChannelBlockDataProvider<TCalibratedValue>>();
		private static readonly Func<System.Threading.ThreadLocal<INeighborChannelBlockDataProvider<TCalibratedValue>>> s_recentNeighborProviderFactory = () => new ThreadLocal<INeighborChannelBlockDataProvider<TCalibratedValue>>();

		/// <summary>
		/// Volatile Lazy wrappers let ResetRecents swap in a brand-new ThreadLocal. This
		/// invalidates the remembered provider of every thread, not just the caller's, and the slot
		/// itself is only allocated on first use.
		/// </summary>
		private volatile Lazy<System.Threading.ThreadLocal<IChannelBlockDataProvider<TCalibratedValue>>> m_recentProvider;
		private volatile Lazy<System.Threading.ThreadLocal<INeighborChannelBlockDataProvider<TCalibratedValue>>> m_recentNeighborProvider;

		#endregion // Fields

		#region Properties

		protected IChannel Channel { get; }
		protected IReadOnlyList<TBlock> Blocks { get; }
		protected IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<TCalibratedValue>> ProviderCache { get; }

        /// <summary>
        /// Empty block lists report TimeSpan.Zero rather than throwing.
        /// </summary>
        public TimeSpan StartTime => Blocks.Any() ? Blocks[0].StartTime : TimeSpan.Zero;

        IReadOnlyList<IChannelBlock> IChannelBlockProvider.Blocks => Blocks.Cast<IChannelBlock>().AsReadOnlyList();

		public IEnumerable<IChannelBlockDataProvider<TCalibratedValue>> Providers
		{
			get
			{
				// The first block gets default(TBlock) as its predecessor; each later block gets
				// the one before it, matching the index-keyed cache used by GetBlockDataProvider.
				TBlock previousBlock = default;

				for(int i = 0; i < Blocks.Count; i++)
				{
					var block = Blocks[i];
					// Enumeration is lazy, so providers are created only for the blocks a caller
					// actually iterates over.
					ProviderCache.TryAddOrGetValue(i, () => CreateChannelBlockDataProvider(block, previousBlock), out var provider);
					previousBlock = block;
					yield return provider;
				}
			}
		}

        #endregion // Properties

        #region Constructors

        protected ChannelBlockDataProviderRepository(IEnumerable<TBlock> blocks, IChannel channel, IChannelBlockFinder channelBlockFinder, Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<TCalibratedValue>>> cacheFactory, Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<TCalibratedValue>>> neighborCacheFactory, INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory)
        {
            if(blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            if(cacheFactory == null)
            {
                throw new ArgumentNullException(nameof(cacheFactory));
            }

            if(neighborCacheFactory == null)
            {
                throw new ArgumentNullException(nameof(neighborCacheFactory));
            }

            // Copies the sequence so later changes to the caller's collection cannot shift block
            // indexes used as cache keys.
            Blocks = new List<TBlock>(blocks);
			Channel = channel ?? throw new ArgumentNullException(nameof(channel));
			m_channelBlockFinder = channelBlockFinder ?? throw new ArgumentNullException(nameof(channelBlockFinder));
            m_neighborChannelBlockDataProviderFactory = neighborChannelBlockDataProviderFactory ?? throw new ArgumentNullException(nameof(neighborChannelBlockDataProviderFactory));

            ProviderCache = cacheFactory();
			m_neighborCache = neighborCacheFactory();
			ResetRecents();
        }

        #endregion // Constructors

        #region Methods

        protected override void DisposeOnce()
        {

        }

		protected abstract IChannelBlockDataProvider<TCalibratedValue> CreateChannelBlockDataProvider(TBlock currentBlock, TBlock previousBlock);

		public IChannelBlockDataProvider<TCalibratedValue> GetDataProvider(TimeSpan time)
		{
			// Reads the calling thread's remembered provider; other threads keep their own.
			var recentProvider = m_recentProvider.Value.Value;

			// A provider was found but it no longer has data for the time being requested. Null out the found provider so a new one is found below.
			if(recentProvider != null && (recentProvider.StartTime > time || recentProvider.EndTime < time))
			{
				recentProvider = null;
			}

			IChannelBlockDataProvider<TCalibratedValue> dataProvider = recentProvider;

			// When no block contains the time, dataProvider stays null and the thread's remembered
			// provider is left unchanged.
			if(recentProvider == null)
			{
				// blockIndex is the position in Blocks and doubles as the cache key.
				var (block, blockIndex, previousBlock) = m_channelBlockFinder.TryFindBlocks(time, Blocks);

				if(block != null)
				{
					dataProvider = GetBlockDataProvider(block, previousBlock, blockIndex);
                }

                if (dataProvider != null)
                {
                    m_recentProvider.Value.Value = dataProvider;
                }
            }

            return dataProvider;
		}

		public Task<IChannelBlockDataProvider<TCalibratedValue>> GetMonotonicDataProviderAsync(TCalibratedValue value, CancellationToken cancellationToken = default)
		{
			return m_channelBlockFinder.TryFindMonotonicBlockDataProviderAsync(value, Blocks, GetBlockDataProvider, cancellationToken);
		}

		public Task<IChannelBlockDataProvider<TCalibratedValue>> GetMonotonicDataProviderAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = default)
		{
			// rangeIndex counts the leading blocks that end before the range starts. Example with
			// blocks [0,10], [10,20], [20,30] and a range of 15 to 25: rangeIndex is 1, and the
			// sub-list holds blocks 1 and 2, whose starts of 10 and 20 are both at or before 25.
			var rangeIndex = Blocks.TakeWhile(b => b.EndTime < timeRange.Start).Count();
			var subRangeBlocks = Blocks.Skip(rangeIndex).TakeWhile(b => b.StartTime <= timeRange.End);

			// The finder sees sub-list indexes, so they are shifted by rangeIndex back to global
			// indexes for the cache. The sub-list's first block is given its real predecessor
			// Blocks[rangeIndex - 1], so it matches the provider cached for that index elsewhere.
			return m_channelBlockFinder.TryFindMonotonicBlockDataProviderAsync(value, subRangeBlocks.ToList(), (block, previousBlock, blockindex) => GetBlockDataProvider(block, blockindex == 0 && rangeIndex > 0 ? Blocks[rangeIndex - 1] : previousBlock, rangeIndex + blockindex), cancellationToken, timeRange);
		}

		private IChannelBlockDataProvider<TCalibratedValue> GetBlockDataProvider(TBlock block, TBlock previousBlock, int blockIndex)
		{
			// The create delegate runs only if the cache has no live entry at blockIndex, so each
			// block's provider is shared across all lookup paths.
			ProviderCache.TryAddOrGetValue(blockIndex, () => CreateChannelBlockDataProvider(block, previousBlock), out var provider);
			return provider;
        }

        public INeighborChannelBlockDataProvider<TCalibratedValue> GetNeighborDataProvider(TimeSpan time)
		{
			var recentNeighborProvider = m_recentNeighborProvider.Value.Value;

			// A provider was found but it no longer has data for the time being requested. Null out the found provider so a new one is found below.
			if(recentNeighborProvider != null && (recentNeighborProvider.StartTime > time || recentNeighborProvider.EndTime < time))
			{
				recentNeighborProvider = null;
			}

			if(recentNeighborProvider == null)
			{
				// Only the index is needed; the wrapped provider is obtained through
				// GetDataProvider, which also updates the thread's remembered plain provider.
				var (block, blockIndex, _) = m_channelBlockFinder.TryFindBlocks(time, Blocks);

				if(block != null)
				{
					m_neighborCache.TryAddOrGetValue(blockIndex, () => m_neighborChannelBlockDataProviderFactory.CreateGeneric(GetDataProvider(time)), out recentNeighborProvider);
				}

				// Unlike GetDataProvider, this stores null when no block matches, clearing the
				// thread's remembered neighbor provider.
				m_recentNeighborProvider.Value.Value = recentNeighborProvider;
			}

			return recentNeighborProvider;
		}

		IChannelBlockDataProvider IChannelBlockDataProviderRepository.GetDataProvider(TimeSpan time) => GetDataProvider(time);

		INeighborChannelBlockDataProvider IChannelBlockDataProviderRepository.GetNeighborDataProvider(TimeSpan time) => GetNeighborDataProvider(time);

		/// <summary>
		/// Clears both caches before replacing the recents, so no thread can keep using a provider
		/// that the caches no longer hold.
		/// </summary>
		protected virtual void Reset()
		{
			ProviderCache.Clear();
			m_neighborCache.Clear();
			ResetRecents();
		}

		private void ResetRecents()
        {
			m_recentProvider = new Lazy<ThreadLocal<IChannelBlockDataProvider<TCalibratedValue>>>(s_recentProviderFactory);
			m_recentNeighborProvider = new Lazy<ThreadLocal<INeighborChannelBlockDataProvider<TCalibratedValue>>>(s_recentNeighborProviderFactory);
		}

        #endregion // Methods
    }
}
