using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using Autofac.Features.OwnedInstances;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IGpsMatchedChannelBlockDataProvider"/>
	/// type.
	/// </summary>
	/// <param name="channelBlock">The block in question.</param>
	/// <param name="previousChannelBlock">The block immediately prior to the block in question.</param>
	/// <param name="calibratedValueInterpolator">The interpolator used for values.</param>
	/// <param name="calibrationRecord">Defines the slope and offset for the channel.</param>
	/// <param name="channel">The channel to which this block data provider belongs.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="datumDistanceDataProvider">A data provider for the datum distance.</param>
	/// <param name="datumRegionProgressDataProvider">A data provider for the region progress.</param>
	/// <param name="outingGpsDataProvider">A data provider for the GPS vector.</param>
	/// <param name="gpsDataProviderRepository">Provides access to instances of the <see cref="IGpsVectorChannelDataProvider"/> class.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <param name="indexLookup">Locates GPS point pairs and their relevant interpolation factor.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IGpsMatchedChannelBlockDataProvider GpsMatchedChannelBlockDataProviderFactory(
		IPeriodicMathChannelBlock channelBlock,
		IPeriodicMathChannelBlock previousChannelBlock,
		ICodedMathChannel channel,
		IInterpolator calibratedValueInterpolator,
		ICalibrationRecord calibrationRecord,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		IDatumChannelDataProvider datumDistanceDataProvider,
		IDatumChannelDataProvider datumRegionProgressDataProvider,
		IGpsVectorChannelDataProvider outingGpsDataProvider,
		IGpsVectorChannelDataProviderRepository gpsDataProviderRepository,
		IOutingDataProvider outingDataProvider,
		GpsMatched.IGpsMatchedIndexLookup indexLookup);

	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IGpsMatchedChannelBlockDataProviderRepository"/>
	/// type.
	/// </summary>
	/// <param name="channel">The parent channel for the supplied blocks.</param>
	/// <param name="blocks">The blocks in question.</param>
	/// <param name="inputRepositories">A dictionary mapping of inputs to required <see cref="IChannelBlockDataProviderRepository"/> instances.</param>
	/// <param name="datumDistanceDataProvider">A data provider for the datum distance.</param>
	/// <param name="datumRegionProgressDataProvider">A data provider for the region progress.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <param name="gpsDataProvider">A data provider for the outing GPS vector</param>
	/// <remarks>This is intended to permit <see cref="IGpsMatchedChannelBlockDataProviderRepository"/> implementations
	/// to be injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IGpsMatchedChannelBlockDataProviderRepository GpsMatchedChannelBlockDataProviderRepositoryFactory(
		IEnumerable<IPeriodicMathChannelBlock> blocks,
		ICodedMathChannel channel,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		IDatumChannelDataProvider datumDistanceDataProvider,
		IDatumChannelDataProvider datumRegionProgressDataProvider,
		IGpsVectorChannelDataProvider gpsDataProvider,
		IOutingDataProvider outingDataProvider);
}
