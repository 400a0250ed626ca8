namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines the block data provider of a channel scaled onto the datum outing's time regions.
	/// </summary>
	public interface IDatumScaledChannelBlockDataProvider : IPeriodicMathChannelBlockDataProviderBase
	{
	}

	/// <summary>
	/// Defines the repository of the block data providers of a channel scaled onto the datum outing's time regions.
	/// </summary>
	public interface IDatumScaledChannelBlockDataProviderRepository : IPeriodicMathChannelBlockDataProviderRepository
	{
	}

	/// <summary>
	/// Creates the repository of the block data providers of a channel scaled onto the datum outing's time regions.
	/// </summary>
	public interface IDatumScaledChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
	{
	}
}
