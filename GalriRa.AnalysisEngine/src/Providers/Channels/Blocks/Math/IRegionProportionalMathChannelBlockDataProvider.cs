using System;
using System.Collections.Generic;

using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IRegionProportionalMathChannelBlockDataProvider"/>
	/// type.
	/// </summary>
	/// <param name="channelBlock">The block in question.</param>
	/// <param name="previousChannelBlock">The block immediately prior to the block in question.</param>
	/// <param name="calibratedValueInterpolator">The interpolator used for values.</param>
	/// <param name="calibrationRecord">Defines the slope and offset for the channel.</param>
	/// <param name="channel">The channel to which this block data provider belongs.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IRegionProportionalMathChannelBlockDataProvider
		RegionProportionalMathChannelBlockDataProviderFactory(
			IPeriodicMathChannelBlock channelBlock,
			IPeriodicMathChannelBlock previousChannelBlock,
			IMathChannel channel,
			IInterpolator calibratedValueInterpolator,
			ICalibrationRecord calibrationRecord,
			IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
			IOutingDataProvider outingDataProvider);

	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IRegionProportionalMathChannelBlockDataProviderRepository"/>
	/// type.
	/// </summary>
	/// <param name="channel">The parent channel for the supplied blocks.</param>
	/// <param name="blocks">The blocks in question.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProviderRepository"/> implementations
	/// to be injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IRegionProportionalMathChannelBlockDataProviderRepository
		RegionProportionalMathChannelBlockDataProviderRepositoryFactory(
			IEnumerable<IPeriodicMathChannelBlock> blocks,
			IMathChannel channel,
			IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
			IOutingDataProvider outingDataProvider);

	/// <summary>
	/// Defines the block data provider of a math channel as a proportion of each time region (e.g. lap distance in percent).
	/// </summary>
	public interface IRegionProportionalMathChannelBlockDataProvider : IPeriodicMathChannelBlockDataProviderBase
	{
	}

	/// <summary>
	/// Defines the repository of the block data providers of a math channel as a proportion of each time region (e.g. lap distance in percent).
	/// </summary>
	public interface IRegionProportionalMathChannelBlockDataProviderRepository : IPeriodicMathChannelBlockDataProviderRepository
	{
	}

	/// <summary>
	/// Creates the repository of the block data providers of a math channel as a proportion of each time region (e.g. lap distance in percent).
	/// </summary>
	public interface IRegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
	{
	}
}
