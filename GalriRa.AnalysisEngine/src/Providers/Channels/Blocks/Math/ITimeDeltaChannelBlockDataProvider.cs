using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using Autofac;
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

/// <summary>
/// Builds a time-delta provider for one block; unlike the region-relative factory it also takes a
/// datum channel provider, the reference run the delta is measured against.
/// </summary>
public delegate ITimeDeltaChannelBlockDataProvider TimeDeltaChannelBlockDataProviderFactory(
    IPeriodicMathChannelBlock channelBlock,
    IPeriodicMathChannelBlock previousChannelBlock,
    ISingleInputCodedMathChannel channel,
    IInterpolator calibratedValueInterpolator,
    ICalibrationRecord calibrationRecord,
    IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
    IDatumChannelDataProvider datumChannelDataProvider,
    IOutingDataProvider outingDataProvider);

/// <summary>
/// Builds the time-delta repository over all blocks of a single-input coded channel; every argument
/// is marked not-null.
/// </summary>
public delegate ITimeDeltaChannelBlockDataProviderRepository TimeDeltaChannelBlockDataProviderRepositoryFactory(
    [NotNull] IEnumerable<IPeriodicMathChannelBlock> blocks,
    [NotNull] ISingleInputCodedMathChannel channel,
    [NotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
    [NotNull] IDatumChannelDataProvider datumChannelDataProvider,
    [NotNull] IOutingDataProvider outingDataProvider);

/// <summary>
/// Defines the block data provider of the time delta math channel (time gained or lost against the datum).
/// </summary>
public interface ITimeDeltaChannelBlockDataProvider : IPeriodicMathChannelBlockDataProviderBase
{
}

/// <summary>
/// Defines the repository of the block data providers of the time delta math channel (time gained or lost against the datum).
/// </summary>
public interface ITimeDeltaChannelBlockDataProviderRepository : IPeriodicMathChannelBlockDataProviderRepository
{
}

/// <summary>
/// Creates the repository of the block data providers of the time delta math channel (time gained or lost against the datum).
/// </summary>
public interface ITimeDeltaChannelBlockDataProviderRepositoryAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
{
}
