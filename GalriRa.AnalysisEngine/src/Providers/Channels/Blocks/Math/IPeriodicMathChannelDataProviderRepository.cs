using System;
using System.Collections.Generic;

using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;

using Autofac.Features.OwnedInstances;

using Qualefen;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines a delegate for creating instances of the <see cref="IPeriodicMathChannelBlockDataProviderRepository"/>
	/// type.
	/// </summary>
	/// <param name="channel">The parent channel for the supplied blocks.</param>
	/// <param name="blocks">The blocks in question.</param>
	/// <param name="inputRepositories">A mapping of channel repositories for each input to the channel.</param>
	/// <param name="outingDataProvider">An instance of <see cref="IOutingDataProvider"/>, used to determine
	/// the active outing's internal and external ID values.</param>
	/// <remarks>This is intended to permit <see cref="IPeriodicMathChannelBlockDataProviderRepository"/> implementations
	/// to be injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IPeriodicMathChannelBlockDataProviderRepository PeriodicMathChannelBlockDataProviderRepositoryFactory(
		IEnumerable<IPeriodicMathChannelBlock> blocks,
		IMathChannel channel,
		IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		IOutingDataProvider outingDataProvider = default);
}
