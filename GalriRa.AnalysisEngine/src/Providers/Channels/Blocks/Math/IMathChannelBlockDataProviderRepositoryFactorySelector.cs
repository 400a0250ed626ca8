using System;
using System.Linq;
using GalriRa.AnalysisEngine.MathChannels;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// An interface for selecting instances of the <see cref="IMathChannelBlockDataProviderRepositoryAsyncFactory"/>
	/// interface.
	/// </summary>
	public interface IMathChannelBlockDataProviderRepositoryFactorySelector
	{
		/// <summary>
		/// Selects an instance of the <see cref="IMathChannelBlockDataProviderRepositoryAsyncFactory"/> interface,
		/// using information from the supplied math channel.
		/// </summary>
		/// <param name="mathChannel">The math channel from which a factory is required.</param>
		IMathChannelBlockDataProviderRepositoryAsyncFactory SelectFactory(IMathChannel mathChannel);

		/// <summary>
		/// Registers a math channel to recipe mapping with the selector.
		/// </summary>
		/// <param name="tag">The channel tag to register a recipe against.</param>
		/// <param name="factory">The factory to be used for channel creation.</param>
		void Register(string tag, Lazy<IMathChannelBlockDataProviderRepositoryAsyncFactory> factory);
	}
}
