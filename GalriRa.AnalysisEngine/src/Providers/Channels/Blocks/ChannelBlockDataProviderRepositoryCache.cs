/*
 * Gives out one block data provider repository per channel, cached by the channel's Tag, so
 * channels sharing a tag share a repository. The cache and the math factory selector are injected
 * lazily and only resolved on first use. The periodic, aperiodic and math repository factories and
 * the channel reader factory are held here for building repositories. A helper reads file blocks
 * and turns I/O failures into null rather than an exception.
 */
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen.Caching;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	public partial class ChannelBlockDataProviderRepositoryCache : IChannelBlockDataProviderRepositoryCache
	{
        private readonly AperiodicChannelBlockDataProviderRepositoryFactory m_aperiodicChannelBlockDataProviderRepositoryFactory;
		private readonly ChannelReaderFactory m_channelReaderFactory;
		private readonly PeriodicChannelBlockDataProviderRepositoryFactory m_periodicChannelBlockDataProviderRepositoryFactory;
		/// <summary>
		/// Lazy, so the weak-reference cache itself is not resolved until the first
		/// GetOrCreateAsync call.
		/// </summary>
		private readonly Lazy<IConcurrentWeakReferenceCache<string, IChannelBlockDataProviderRepository>> m_repositoryCache;
		private readonly Outing.IOutingDataProvider m_outingDataProvider;
		private readonly Lazy<IMathChannelBlockDataProviderRepositoryFactorySelector> m_mathChannelBlockDataProviderRepositoryFactorySelector;

		private static readonly TimeSpan s_aperiodicInterval = TimeSpan.Zero;

        #region Constructors

        /// <summary>
        /// Every injected dependency is null-checked, so later methods can use the fields without
        /// checks.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
		public ChannelBlockDataProviderRepositoryCache(
            PeriodicChannelBlockDataProviderRepositoryFactory periodicChannelBlockDataProviderRepositoryFactory,
            AperiodicChannelBlockDataProviderRepositoryFactory aperiodicChannelBlockDataProviderRepositoryFactory,
			ChannelReaderFactory channelReaderFactory, Lazy<IConcurrentWeakReferenceCache<string, IChannelBlockDataProviderRepository>> repositoryCache,
			Outing.IOutingDataProvider outingDataProvider, Lazy<IMathChannelBlockDataProviderRepositoryFactorySelector> mathChannelBlockDataProviderRepositoryFactorySelector)
		{
			m_periodicChannelBlockDataProviderRepositoryFactory = periodicChannelBlockDataProviderRepositoryFactory ?? throw new ArgumentNullException(nameof(periodicChannelBlockDataProviderRepositoryFactory));
			m_aperiodicChannelBlockDataProviderRepositoryFactory = aperiodicChannelBlockDataProviderRepositoryFactory ?? throw new ArgumentNullException(nameof(aperiodicChannelBlockDataProviderRepositoryFactory));
			m_channelReaderFactory = channelReaderFactory ?? throw new ArgumentNullException(nameof(channelReaderFactory));
			m_repositoryCache = repositoryCache ?? throw new ArgumentNullException(nameof(repositoryCache));
			m_outingDataProvider = outingDataProvider ?? throw new ArgumentNullException(nameof(outingDataProvider));
			m_mathChannelBlockDataProviderRepositoryFactorySelector = mathChannelBlockDataProviderRepositoryFactorySelector ?? throw new ArgumentNullException(nameof(mathChannelBlockDataProviderRepositoryFactorySelector));
		}

		#endregion // Constructors

		#region Methods

		public async ValueTask<IChannelBlockDataProviderRepository> GetOrCreateAsync(IChannel channel, CancellationToken cancellationToken = default)
		{
			if(channel == null)
			{
				throw new ArgumentNullException(nameof(channel));
			}

			// Creation is passed to the cache as a delegate, so CreateAsync runs only when the
			// cache has nothing for the tag. The captured cancellationToken is the one belonging
			// to whichever caller triggers creation.
			var repository = await m_repositoryCache.Value.GetOrAddAsync(channel.Tag, () => CreateAsync(channel, cancellationToken)).ConfigureAwait(false);
			return repository;
		}

		/// <summary>
		/// Returns null, not an empty sequence, when reading fails with an IOException, so callers
		/// must tell "no blocks" apart from "could not read".
		/// </summary>
		private static async Task<IEnumerable<TBlock>> TryReadFileBlocksAsync<TBlock>(Func<CancellationToken, Task<IEnumerable<TBlock>>> readBlocksFromRepositoryAsync, CancellationToken cancellationToken)
        where TBlock : IFileChannelBlock
        {
			try
			{
				var blocks = await readBlocksFromRepositoryAsync(cancellationToken).ConfigureAwait(false);
				return blocks;
			}
			catch(IOException)
			{
				return null;
			}
		}

		#endregion // Methods
	}
}
