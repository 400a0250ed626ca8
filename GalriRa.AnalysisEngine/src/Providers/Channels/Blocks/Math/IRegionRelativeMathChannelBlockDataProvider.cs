using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;
using Autofac;
using Qualefen.Logging;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

/// <summary>
/// Builds a provider for one periodic math block; the previous block is passed alongside so the
/// provider can see data from the block before this one.
/// </summary>
public delegate IRegionRelativeMathChannelBlockDataProvider RegionRelativeMathChannelBlockDataProviderFactory(
    IPeriodicMathChannelBlock channelBlock,
    IPeriodicMathChannelBlock previousChannelBlock,
    IMathChannel channel,
    IInterpolator calibratedValueInterpolator,
    ICalibrationRecord calibrationRecord,
    IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
    IOutingDataProvider outingDataProvider);

/// <summary>
/// Builds the repository over all blocks of one math channel; every argument is marked not-null, so
/// callers must pass an empty sequence rather than null when there are no blocks.
/// </summary>
public delegate IRegionRelativeMathChannelBlockDataProviderRepository RegionRelativeMathChannelBlockDataProviderRepositoryFactory(
    [NotNull] IEnumerable<IPeriodicMathChannelBlock> blocks,
    [NotNull] IMathChannel channel,
    [NotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
    [NotNull] IOutingDataProvider outingDataProvider);

/// <summary>
/// Defines the block data provider of a math channel relative to the start of each time region (e.g. lap distance).
/// </summary>
public interface IRegionRelativeMathChannelBlockDataProvider : IPeriodicMathChannelBlockDataProviderBase
{
}

/// <summary>
/// Defines the repository of the block data providers of a math channel relative to the start of each time region (e.g. lap distance).
/// </summary>
public interface IRegionRelativeMathChannelBlockDataProviderRepository : IPeriodicMathChannelBlockDataProviderRepository
{
}

/// <summary>
/// Creates the repository of the block data providers of a math channel relative to the start of each time region (e.g. lap distance).
/// </summary>
public interface IRegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
{
}
