using System;
using System.Collections.Generic;

using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;

using Autofac.Features.OwnedInstances;

using Qualefen;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IDatumScaledChannelBlockDataProvider"/>
	/// type.
	/// </summary>
	/// <param name="channelBlock">The block in question.</param>
	/// <param name="previousChannelBlock">The block immediately prior to the block in question.</param>
	/// <param name="calibratedValueInterpolator">The interpolator used for values.</param>
	/// <param name="calibrationRecord">Defines the slope and offset for the channel.</param>
	/// <param name="channel">The channel to which this block data provider belongs.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="datumToOutingTimeRegionScalingFactorProvider">A provider for the datum to outing time region
	/// scaling factor.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IDatumScaledChannelBlockDataProvider DatumScaledChannelBlockDataProviderFactory(
		IPeriodicMathChannelBlock channelBlock,
		IPeriodicMathChannelBlock previousChannelBlock,
		ISingleInputCodedMathChannel channel,
		IInterpolator calibratedValueInterpolator,
		ICalibrationRecord calibrationRecord,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		IDatumToOutingTimeRegionScalingFactorProvider datumToOutingTimeRegionScalingFactorProvider,
		IOutingDataProvider outingDataProvider);

	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IDatumScaledChannelBlockDataProviderRepository"/>
	/// type.
	/// </summary>
	/// <param name="channel">The parent channel for the supplied blocks.</param>
	/// <param name="blocks">The blocks in question.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="datumToOutingTimeRegionScalingFactorProvider">A provider for the datum to outing time region
	/// scaling factor.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProviderRepository"/> implementations
	/// to be injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IDatumScaledChannelBlockDataProviderRepository DatumScaledChannelBlockDataProviderRepositoryFactory(
		IEnumerable<IPeriodicMathChannelBlock> blocks,
		ISingleInputCodedMathChannel channel,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		Owned<IDatumToOutingTimeRegionScalingFactorProvider> datumToOutingTimeRegionScalingFactorProvider,
		IOutingDataProvider outingDataProvider);
}
