namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines the block data provider of a math channel block, whose samples are calculated from the
	/// channel's inputs.
	/// </summary>
	public interface IPeriodicMathChannelBlockDataProviderBase
		: IPeriodicChannelBlockDataProvider<double>
	{
	}
}
