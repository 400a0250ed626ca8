namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

using System.Runtime.CompilerServices;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;

/// <inheritdoc cref="IPeriodicMathChannelBlockDataProviderBase" />
public abstract class PeriodicMathChannelBlockDataProviderBase
	: PeriodicChannelBlockDataProvider<double, double, IPeriodicMathChannelBlock>, IPeriodicMathChannelBlockDataProviderBase
{
	private readonly IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> m_inputRepositories;
	private readonly IOutingDataProvider? m_outingDataProvider;
	private readonly bool m_hasPreviousBlock;

	/// <summary>
	/// Initializes an instance of the <see cref="PeriodicMathChannelBlockDataProviderBase"/> class.
	/// </summary>
	/// <param name="channelBlock">The channel block this <see cref="PeriodicMathChannelBlockDataProviderBase"/> corresponds to.</param>
	/// <param name="previousChannelBlock">The channel block preceeding <paramref name="channelBlock"/> if any; otherwise <see langword="null"/>.</param>
	/// <param name="channel">The channel whose data this <see cref="PeriodicMathChannelBlockDataProviderBase"/> supplies.</param>
	/// <param name="calibratedValueInterpolator">Service responsible for calculating interpolated calibrated value.</param>
	/// <param name="calibrator">The calibrator used for the span of time <paramref name="channelBlock"/> represents.</param>
	/// <param name="calibrationRecord">The calibration record <paramref name="calibrator"/> is derived from.</param>
	/// <param name="measurementFactory">Measurement factory from which new instances of <see cref="IMeasurement"/> can be obtained.</param>
	/// <param name="unitsDatabaseService">Service for converting between different units in the same quantity.</param>
	/// <param name="semaphoreFactory">Factory responsible for generating thread synchronization primitives.</param>
	/// <param name="inputRepositories">Repositories for providing data for each of the math inputs.</param>
	/// <param name="monotonicSampleFinder">Provides <see href="https://en.wikipedia.org/wiki/Binary_search_algorithm">binary search</see> functionality.</param>
	/// <param name="outingDataProvider">The outing data provider. Required for region dependent math channels (i.e. where <see cref="IMathChannel.IsRegionDependent"/> is <see langword="true"/>).</param>
	/// <exception cref="ArgumentException"/>
	/// <exception cref="ArgumentNullException"><paramref name="unitsDatabaseService"/>, <paramref name="inputRepositories"/> or <paramref name="outingDataProvider"/> is <see langword="null"/> and <paramref name="channel"/> <see cref="IMathChannel.IsRegionDependent"/>.</exception>
	[Obsolete("This class should be instantiated via AutoFac.")]
	protected PeriodicMathChannelBlockDataProviderBase(
		IPeriodicMathChannelBlock channelBlock,
		IPeriodicMathChannelBlock? previousChannelBlock,
		IMathChannel channel,
		IInterpolator calibratedValueInterpolator,
		ICalibrator calibrator,
		ICalibrationRecord calibrationRecord,
		IMeasurementFactory measurementFactory,
		IUnitsDatabaseService unitsDatabaseService,
		Func<ISemaphoreSlim> semaphoreFactory,
		[ValidatedNotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
		IMonotonicSampleFinder<double> monotonicSampleFinder,
		IOutingDataProvider? outingDataProvider = null)
		: base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory, semaphoreFactory, monotonicSampleFinder)
	{
		UnitsDatabaseService = ThrowHelper.ThrowIfNull(unitsDatabaseService, nameof(unitsDatabaseService));

		m_inputRepositories = ThrowHelper.ThrowIfNull(inputRepositories, nameof(inputRepositories));

		// Records the positions of inputs whose unit isn't already the SI unit for their quantity.
		// These indexes are computed once here and reused for every sample.
		ChannelIndexesRequiringConversion = MathChannel.Inputs
			.Select((i, index) => (i.Channel, Index: index))
			.Where(c => unitsDatabaseService.GetSiUnit(c.Channel.QuantityTag) != c.Channel.UnitTag)
			.Select(c => c.Index)
			.ToList();

		// Lets the per-sample loop skip conversion entirely when every input is already in SI
		// units.
		RequireSIConversions = ChannelIndexesRequiringConversion.Any();

		if (MathChannel.IsRegionDependent)
		{
			// Only region dependent channels require the outing data provider. For other channels
			// the field stays null, and the region checks are guarded by IsRegionDependent before
			// it is dereferenced.
			m_outingDataProvider = outingDataProvider ?? throw new ArgumentNullException(nameof(outingDataProvider), $"{nameof(outingDataProvider)} must be supplied for region dependent math channels.");
		}

		// Cached once in the constructor for the outside-block region check.
		m_hasPreviousBlock = PreviousChannelBlock != null;
	}

	#region Properties

	/// <summary>
	/// The <see cref="IMathChannel"/> this <see cref="PeriodicMathChannelBlockDataProviderBase"/> represents.
	/// </summary>
	protected IMathChannel MathChannel => (IMathChannel)Channel;

	/// <summary>
	/// Array containing the indexes of the inputs that require SI conversions if required.
	/// </summary>
	protected IReadOnlyList<int> ChannelIndexesRequiringConversion { get; }

	/// <summary>
	/// True if any of the channel inputs require SI quantities for calculation.
	/// </summary>
	protected bool RequireSIConversions { get; }

	/// <summary>
	/// Service for converting to different units in the same quantity.
	/// </summary>
	protected IUnitsDatabaseService UnitsDatabaseService { get; }

	#endregion Properties

	#region Methods

	/// <inheritdoc />
	protected override async Task<IEnumerable<double>?> LoadCurrentBlockSamplesAsync(CancellationToken cancellationToken)
	{
		var samples = new List<double>(ChannelBlock.NumberOfSamples);

		var lastValue = 0.0;

		if (MathChannel.IsCumulative)
		{
			// A cumulative channel continues the running total from the previous block's last
			// sample. With no previous block or a NaN last sample, the total restarts at zero.
			var previousSample = await TryLoadPreviousBlockLastSampleAsync(cancellationToken).ConfigureAwait(false);

			if (previousSample.HasValue && !double.IsNaN(previousSample.Value))
			{
				lastValue = previousSample.Value;
			}
		}

		var sampleNumber = 0;

		await foreach (var measurements in LoadInputSamplesAsync(cancellationToken).WithCancellation(cancellationToken).ConfigureAwait(false))
		{
			if (RequireSIConversions) { TryConvertToSI(measurements); }

			// The sample time is rebuilt from the sample count rather than taken from the loop in
			// LoadInputSamplesAsync. The two stay in step only while each yielded set is one
			// sample.
			var calculatedValue = await ApplyMathAsync(measurements, FirstExactSampleTime + ChannelBlock.SamplingInterval.Multiply(sampleNumber), cancellationToken).ConfigureAwait(false);

			if (MathChannel.IsCumulative)
			{
				// A missing or NaN result repeats the running total and leaves it unchanged, so
				// one bad input sample doesn't reset or corrupt later totals.
				if (!calculatedValue.HasValue || double.IsNaN(calculatedValue.Value))
				{
					calculatedValue = lastValue;
				}
				else
				{
					// Example: a running total of 12.0 and a calculated 0.5 produce a stored
					// sample of 12.5, which becomes the new running total.
					Accumulate(ref calculatedValue, lastValue);
					lastValue = calculatedValue.Value;
				}
			}

			// Outside cumulative mode, a null result is stored as NaN so the sample count still
			// matches the block.
			samples.Add(calculatedValue ?? double.NaN);
			++sampleNumber;
		}

		return samples;
	}

	/// <summary>
	/// Loads the math input samples for each sample in the corresponding <see cref="PeriodicMathChannelBlockDataProviderBase"/>.
	/// </summary>
	/// <param name="cancellationToken">Can be used by other objects or threads to receive notice of cancellation.</param>
	/// <returns>The asynchronous enumerator containing the input data; otherwise <see langword="null"/> if no inputs could be loaded.</returns>
	/// <exception cref="OperationCanceledException"><paramref name="cancellationToken"/> is cancelled.</exception>
	protected async IAsyncEnumerable<IMeasurement[]> LoadInputSamplesAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
	{
		var smallestEndTime = TimeSpan.MinValue;
		IEnumerable<IChannelBlockDataProvider> inputProviders = null!;

		// Both ends are inclusive and stepping is by the sampling interval. For example, a start
		// of 0 s, an end of 1 s and a 0.25 s interval yields 5 sample sets.
		for (var currentTime = ChannelBlock.StartTime; currentTime <= ChannelBlock.EndTime; currentTime += ChannelBlock.SamplingInterval)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// Input providers are refetched only once the current time passes the earliest end
			// time among them. Until then, every provider still covers the time, so the fetched
			// set is reused across samples. The initial MinValue forces a fetch on the first
			// iteration.
			if (smallestEndTime < currentTime)
			{
				inputProviders = await GetInputProvidersAsync(currentTime, cancellationToken).ConfigureAwait(false);
				// Takes the minimum over end times, so one short input block triggers a refetch
				// for all inputs. This throws if the channel has no inputs, because Min of an
				// empty sequence throws.
				smallestEndTime = TimeSpan.FromTicks(inputProviders.Select(p => p.EndTime.Ticks).Min());
			}

			// Task.WhenAll returns results in the order of the providers, so element i always
			// matches MathChannel.Inputs[i]. TryConvertToSI and the formula depend on this index
			// alignment.
			yield return await Task.WhenAll(inputProviders.Select(p => p.GetValueAtAsync(currentTime, true, cancellationToken).AsTask())).ConfigureAwait(false);
		}
	}

	/// <summary>
	/// Performs a calculation based on supplied measurements.
	/// </summary>
	/// <param name="inputMeasurements">The measurements to calculate a value with.</param>
	/// <param name="time">The time of the sample.</param>
	/// <param name="cancellationToken">Can be used by other objects or threads to receive notice of cancellation.</param>
	/// <returns>The result of the mathematical operation.</returns>
	/// <exception cref="MathInvocationException">An exception occured during the invocation of a mathematical operation such as a script or an expression.</exception>
	/// <exception cref="OperationCanceledException"><paramref name="cancellationToken"/> is cancelled.</exception>
	protected abstract ValueTask<double?> ApplyMathAsync(IMeasurement[] inputMeasurements, TimeSpan time, CancellationToken cancellationToken);

	/// <summary>
	/// Gets the exact calculated sample at the specified time.
	/// </summary>
	/// <param name="time">The time of the sample to retrieve.</param>
	/// <param name="cancellationToken">Can be used by other objects or threads to receive notice of cancellation.</param>
	/// <returns>The <see cref="Task{T}"/> representing the asynchronous operation with the data; otherwise <see langword="null"/> if the data could not be retrieved.</returns>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="time"/> is outside of the bounds of this <see cref="PeriodicMathChannelBlockDataProviderBase"/>.</exception>
	/// <exception cref="MathInvocationException">An exception occured during the invocation of a mathematical operation such as a script or an expression.</exception>
	/// <exception cref="OperationCanceledException"><paramref name="cancellationToken"/> is cancelled.</exception>
	protected async ValueTask<double?> GetExactCalculatedSampleAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
	{
		// Both bounds are inclusive, so a request exactly at StartTime or EndTime is accepted.
		if (StartTime > time || EndTime < time) { throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {StartTime} and {EndTime} inclusive."); }

		var inputMeasurements = await GetInputSamplesAtAsync(time, cancellationToken).ConfigureAwait(false);

		return await ApplyMathAsync(inputMeasurements, time, cancellationToken).ConfigureAwait(false);
	}

	private async Task<IMeasurement[]> GetInputSamplesAtAsync(TimeSpan time, CancellationToken cancellationToken)
	{
		// Providers are fetched for this single time, with no reuse across calls.
		IEnumerable<IChannelBlockDataProvider> inputProviders = await GetInputProvidersAsync(time, cancellationToken).ConfigureAwait(false);

		return await Task.WhenAll(inputProviders.Select(p => p.GetValueAtAsync(time, true, cancellationToken).AsTask())).ConfigureAwait(false);
	}

	private async Task<IEnumerable<IChannelBlockDataProvider>> GetInputProvidersAsync(TimeSpan time, CancellationToken cancellationToken)
	{
		// Neighbor inputs use a provider that can serve samples beyond the requesting block. Other
		// inputs use the provider whose block contains the time.
		var providers = MathChannel.Inputs.Select(input => input.Configuration.IsNeighbor
			// Neighbor samples can be outside the neighbor channel block
			? GetInputChannelRepository(input.Channel.Tag).GetNeighborDataProvider(time)
			: GetInputChannelRepository(input.Channel.Tag).GetDataProvider(time)).ToList();

		// Neighbor samples may load multiple blocks so we need to load the final block .
		await Task.WhenAll(providers.Select(p => p.LoadSamplesAsync(cancellationToken))).ConfigureAwait(false);

		return providers;
	}

	/// <summary>
	/// Loads the input samples at the end time of the previous <see cref="PeriodicMathChannelBlockDataProviderBase"/>.
	/// </summary>
	/// <remarks>
	/// Used to find neighbouring samples.
	/// </remarks>
	/// <param name="cancellationToken">Can be used by other objects or threads to receive notice of cancellation.</param>
	/// <returns>The input data at the end time of the previous block if it could be loaded; otherwise <see langword="null"/>.</returns>
	/// <exception cref="OperationCanceledException"><paramref name="cancellationToken"/> is cancelled.</exception>
	protected async Task<IMeasurement[]?> TryLoadPreviousBlockLastInputSamplesAsync(CancellationToken cancellationToken = default)
	{
		IMeasurement[]? measurement = null;
		if (PreviousChannelBlock != null)
		{
			var providers = MathChannel.Inputs.Select(input => input.Configuration.IsNeighbor
				? GetInputChannelRepository(input.Channel.Tag).GetNeighborDataProvider(PreviousChannelBlock.EndTime)
				: GetInputChannelRepository(input.Channel.Tag).GetDataProvider(PreviousChannelBlock.EndTime)).ToList();

			// Neighbor samples may have moved to the start of this block so we need to load the final block being used.
			await Task.WhenAll(providers.Select(p => p.LoadSamplesAsync(cancellationToken))).ConfigureAwait(false);

			// Reads every input at the previous block's end time, in input order, to match the
			// index layout used by the formula.
			measurement = await Task.WhenAll(providers.Select(p => p.GetValueAtAsync(PreviousChannelBlock.EndTime, true, cancellationToken).AsTask())).ConfigureAwait(false);
		}

		return measurement;
	}

	/// <summary>
	/// Gets the <see cref="IChannelBlockDataProviderRepository"/> corresponding with the tag of an input channel.
	/// </summary>
	/// <param name="tag">The tag representing the input channel to get the repository of.</param>
	/// <exception cref="KeyNotFoundException">Unable to find <paramref name="tag"/> in the input repositories.</exception>
	/// <returns>The input repository.</returns>
	protected IChannelBlockDataProviderRepository GetInputChannelRepository(string tag) => m_inputRepositories[tag];

	/// <summary>
	/// Converts the measurements to their SI equivalents if the measurements require conversion.
	/// </summary>
	/// <param name="measurements">The measurements to convert.</param>
	/// <exception cref="ArgumentNullException"><paramref name="measurements"/> is <see langword="null"/>.</exception>
	protected void TryConvertToSI(IMeasurement[] measurements)
	{
		if (measurements == null) { throw new ArgumentNullException(nameof(measurements)); }

		foreach (var index in ChannelIndexesRequiringConversion)
		{
			(var result, var conversion) = UnitsDatabaseService.TryConvert(measurements[index], MathChannel.Inputs[index].Channel.UnitTag, PseudoUnitTags.Si);

			// If a conversion fails, the original measurement stays in place, so the formula
			// receives that input unconverted. A neighbor input keeps its offset.
			if (result)
			{
				measurements[index] = measurements[index] is INeighborMeasurement neighbor
					? new Neighbor.NeighborMeasurement<double>(neighbor.Offset, conversion.HasValue ? conversion.AsDouble() : null, conversion.InferenceType)
					: conversion;
			}
		}
	}

	/// <inheritdoc />
	protected override async ValueTask<(double? CalibratedValue, MeasurementInferenceType InferenceType)> CalculateOutsideBlockCalibratedValueAsync(bool interpolateDiscontinuous, TimeSpan time, CancellationToken cancellationToken)
	{
		// Handles a request before this block's first sample, when the time falls in a region that
		// doesn't contain the previous block's end time. Instead of interpolating from the
		// previous block, it interpolates from the formula evaluated at the region start to this
		// block's first sample. Both null-forgiving operators rely on the constructor having
		// required an outing data provider for region dependent channels.
		if (MathChannel.IsRegionDependent && m_outingDataProvider!.PrimaryTimeRegions!.Value.GetTimeRegionAt(time) is { } timeRegion && m_hasPreviousBlock && !timeRegion.IsWithinRange(PreviousChannelBlock!.EndTime))
		{
			// Example: a region starting at 10.0 s, this block starting at 10.5 s and a request at
			// 10.2 s interpolates 40% of the way from the region-start value to sample 0.
			var previousTime = timeRegion.Start;
			var nextTime = ChannelBlock.StartTime;
			var nextSampleValue = GetSample(0);

			var previousValue = await GetExactCalculatedSampleAtAsync(previousTime, cancellationToken).ConfigureAwait(false);
			var interpolatedValue = (double?)CalibratedValueInterpolator.Interpolate(previousValue, nextSampleValue, previousTime, nextTime, time);

			return (interpolatedValue, MeasurementInferenceType.Interpolated);
		}

		return await base.CalculateOutsideBlockCalibratedValueAsync(interpolateDiscontinuous, time, cancellationToken).ConfigureAwait(false);
	}

	/// <inheritdoc />
	protected override async ValueTask<(double? CalibratedValue, MeasurementInferenceType InferenceType)> CalculateWithinBlockCalibratedValueAsync(int index, TimeSpan time, CancellationToken cancellationToken)
	{
		// Handles a sample whose time region doesn't also contain both bracketing sample times
		// (index and index + 1). Interpolating across a region boundary would blend values from
		// two regions, so the formula is evaluated directly at the requested time. The result is
		// reported as Directly rather than Interpolated.
		if (MathChannel.IsRegionDependent && m_outingDataProvider!.PrimaryTimeRegions!.Value.GetTimeRegionAt(time) is { } timeRegion && !(timeRegion.IsWithinRange(GetTimeAtIndex(index)) && timeRegion.IsWithinRange(GetTimeAtIndex(index + 1))))
		{
			var value = await GetExactCalculatedSampleAtAsync(time, cancellationToken).ConfigureAwait(false);

			return (value, MeasurementInferenceType.Exact);
		}

		return await base.CalculateWithinBlockCalibratedValueAsync(index, time, cancellationToken).ConfigureAwait(false);
	}

	/// <param name="calculatedValue">Calculated value.</param>
	/// <param name="lastValue">accumulated prior calculated value</param>
	internal static void Accumulate(ref double? calculatedValue, double lastValue) => calculatedValue += lastValue;

	#endregion Methods
}
