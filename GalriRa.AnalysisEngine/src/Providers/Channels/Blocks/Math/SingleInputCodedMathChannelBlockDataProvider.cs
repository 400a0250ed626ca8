using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Base class for executing operations on coded channel blocks with a single input.
    /// </summary>
    public abstract class SingleInputCodedMathChannelBlockDataProvider : CodedMathChannelBlockDataProvider
    {
        #region Properties
        /// <summary>
        /// Gets the input <see cref="IChannelBlockDataProviderRepository"/>.
        /// </summary>
        protected IChannelBlockDataProviderRepository InputRepository { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="SingleInputCodedMathChannelBlockDataProvider"/>
        /// </summary>
        /// <param name="channelBlock"> The associated <see cref="IPeriodicMathChannelBlock"/>. </param>
        /// <param name="previousChannelBlock"> The channel block of the same channel that precedes <paramref name="channelBlock"/>>. </param>
        /// <param name="channel"> The associated <see cref="IMathChannel"/>. </param>
        /// <param name="calibratedValueInterpolator"> The applicable <see cref="IInterpolator"/>. </param>
        /// <param name="calibrator"> The <see cref="ICalibrator"/> to use for uncalibrated to calibrated data conversions. </param>
        /// <param name="calibrationRecord"> The <see cref="ICalibrationRecord"/> defining the valid range of this channel block. </param>
        /// <param name="measurementFactory"> The <see cref="IMeasurementFactory"/> used to create measurements. </param>
        /// <param name="unitsDatabaseService"> The <see cref="IUnitsDatabaseService"/> used to determine the default unit of a channel. </param>
        /// <param name="semaphoreFactory">An instance of a <see cref="ISemaphoreSlim"/>.</param>
        /// <param name="inputRepositories"> All available, relevant input <see cref="IChannelBlockDataProviderRepository"/>. </param>
        /// <param name="monotonicSampleFinder"> The <see cref="IMonotonicSampleFinder{TValue}"/> to use, or null to determine automatically. </param>
        /// <param name="outingDataProvider"> The <see cref="IOutingDataProvider"/> instance. </param>
        /// <exception cref="ArgumentNullException"> <paramref name="channelBlock"/>, <paramref name="calibrator"/>, <paramref name="calibrationRecord"/>, <paramref name="unitsDatabaseService"/>, <paramref name="measurementFactory"/>, <paramref name="calibrator"/>, <paramref name="calibrationRecord"/>, <paramref name="monotonicSampleFinder"/>, or <paramref name="inputRepositories"/> is <see langword="null"/>. </exception>
        [Obsolete("This class should be instantiated via AutoFac.")]
        protected SingleInputCodedMathChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock,
                                                               IPeriodicMathChannelBlock previousChannelBlock,
                                                               ISingleInputCodedMathChannel channel,
                                                               IInterpolator calibratedValueInterpolator,
                                                               ICalibrator calibrator,
                                                               ICalibrationRecord calibrationRecord,
                                                               [ValidatedNotNull] IMeasurementFactory measurementFactory,
                                                               IUnitsDatabaseService unitsDatabaseService,
                                                               Func<ISemaphoreSlim> semaphoreFactory,
                                                               [ValidatedNotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
                                                               IMonotonicSampleFinder<double> monotonicSampleFinder,
                                                               IOutingDataProvider outingDataProvider = null)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory, unitsDatabaseService, semaphoreFactory, inputRepositories, monotonicSampleFinder, outingDataProvider)
        {
            // Exactly one input is required. Both an empty dictionary and one with several entries
            // throw, so InputRepository is never ambiguous.
            if (inputRepositories.Count != 1)
                throw new ArgumentException("Must only contain a single input.", nameof(inputRepositories));

            // With exactly one entry, First is deterministic whatever the dictionary's order.
            InputRepository = inputRepositories.Values.First();
        }
        #endregion

        #region Methods

        /// <inheritdoc />
        protected sealed override ValueTask<double?> ApplyMathAsync(IMeasurement[] inputMeasurements, TimeSpan time, CancellationToken cancellationToken)
        {
            // Only the first measurement is passed on. An empty array gives null, which the
            // derived overloads reject with their null check.
            return ApplyMathAsync(inputMeasurements.FirstOrDefault(), time, cancellationToken);
        }

        /// <summary>
        /// Applies an operation to an input measurement and returns the result.
        /// </summary>
        /// <param name="inputMeasurement"> The input <see cref="IMeasurement"/>. </param>
        /// <param name="time"> The time at which the <paramref name="inputMeasurement"/> was recorded. </param>
        /// <param name="cancellationToken"> The <see cref="CancellationToken"/>. </param>
        /// <returns> The result of the operation or null if no valid result is available. </returns>
        protected abstract ValueTask<double?> ApplyMathAsync(IMeasurement inputMeasurement, TimeSpan time, CancellationToken cancellationToken);
        #endregion
    }
}
