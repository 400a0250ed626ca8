using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// An interface for creating instances of implementations of the <see cref="IChannelBlockDataProviderRepository"/>
	/// interface.
	/// </summary>
	public interface IMathChannelBlockDataProviderRepositoryAsyncFactory
	{
		/// <summary>
		/// Creates an instance of an implementation of the <see cref="IChannelBlockDataProviderRepository"/> interface,
		/// using information from the supplied math channel.
		/// </summary>
		/// <param name="mathChannel">The math channel from which an instance is required.</param>
		/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
		/// the active outing's internal and external ID values.</param>
		/// <param name="providerRepositoryCache">An instance of the <see cref="IChannelBlockDataProviderRepositoryCache"/>
		/// type used to lookup data provider repositories.</param>
		/// <param name="cancellationToken">An optional cancellation token.</param>
		Task<IChannelBlockDataProviderRepository> CreateAsync(
			IMathChannel mathChannel,
			IOutingDataProvider outingDataProvider,
			IChannelBlockDataProviderRepositoryCache providerRepositoryCache,
			CancellationToken cancellationToken = default);
	}
}
