namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Creates the repository of the block data providers of an ordinary math channel, the one used
	/// when no other factory is registered for the channel's tag.
	/// </summary>
	public interface IDefaultMathChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
	{
	}
}
