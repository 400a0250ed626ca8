using System;
using System.Collections.Generic;

using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines an interface that permits interaction with the data in a channel block, including
	/// supporting the navigation to the next channel block.
	/// </summary>
	/// <seealso cref="IPeriodicChannelBlockDataProvider{TValue}" />
	public interface IPeriodicMathChannelBlockDataProvider
		: IPeriodicMathChannelBlockDataProviderBase,
		  IPeriodicChannelBlockDataProvider<double>,
		  IChannelBlockDataProvider<double>,
		  IChannelBlockDataProvider,
		  IChannelBlock
	{
		/// <summary>
		/// Flags whether the data provider has had its calibrated value data calculated and stored.
		/// </summary>
		bool AreSamplesLoaded { get; }

		/// <summary>
		/// Gets the previous data provider.
		/// </summary>
		IPeriodicMathChannelBlockDataProvider PreviousBlockProvider
		{ get; }
	}

	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IPeriodicMathChannelBlockDataProvider"/>
	/// type.
	/// </summary>
	/// <param name="channelBlock">The block in question.</param>
	/// <param name="previousChannelBlock">The block immediately prior to the block in question.</param>
	/// <param name="calibratedValueInterpolator">The interpolator used for values.</param>
	/// <param name="calibrationRecord">Defines the slope and offset for the channel.</param>
	/// <param name="channel">The channel to which this block data provider belongs.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="previousBlockProvider">A function to obtain the provider corresponding to the previous
	/// block.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IPeriodicMathChannelBlockDataProvider PeriodicMathChannelBlockDataProviderFactory(
		IPeriodicMathChannelBlock channelBlock,
		IPeriodicMathChannelBlock previousChannelBlock,
		IMathChannel channel,
		IInterpolator calibratedValueInterpolator,
		ICalibrationRecord calibrationRecord,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		Func<IPeriodicMathChannelBlockDataProvider> previousBlockProvider,
		IOutingDataProvider outingDataProvider = default);
}
