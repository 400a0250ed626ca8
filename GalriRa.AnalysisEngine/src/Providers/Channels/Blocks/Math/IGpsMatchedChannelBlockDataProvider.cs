namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines the block data provider of a channel matched to the datum outing by GPS position.
	/// </summary>
	public interface IGpsMatchedChannelBlockDataProvider : IPeriodicMathChannelBlockDataProviderBase
	{
	}

	/// <summary>
	/// Defines the repository of the block data providers of a channel matched to the datum outing by GPS position.
	/// </summary>
	public interface IGpsMatchedChannelBlockDataProviderRepository : IPeriodicMathChannelBlockDataProviderRepository
	{
	}

	/// <summary>
	/// Creates the repository of the block data providers of a channel matched to the datum outing by GPS position.
	/// </summary>
	public interface IGpsMatchedChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
	{
	}
}
