using GalriRa.AnalysisEngine.MathChannels;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a repository of the block data providers of a math channel.
	/// </summary>
	public interface IPeriodicMathChannelBlockDataProviderRepository
		: IChannelBlockDataProviderRepository<double>,
		  IChannelBlockProvider<IPeriodicMathChannelBlock>
	{
	}
}
