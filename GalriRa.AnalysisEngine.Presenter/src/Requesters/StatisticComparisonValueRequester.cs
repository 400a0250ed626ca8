/*
 * Produces a comparison of two statistics, one over a primary time range and one over a reference
 * range, and refreshes it when either range changes. Each range change calls the base
 * TriggerUpdateAsync, which leads to RequestNewValueAsync. That method runs under m_updateLock, so
 * only one request at a time touches the cached tasks. For each side it keeps the last started
 * statistic task and the range it was started for, and starts a new task only when the range
 * differs. As a result, a change on one side reuses the other side's task. Both results go through
 * unit conversion where needed and are combined by the comparison measurement factory.
 */
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;

using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;


namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
	public class StatisticComparisonValueRequester : OutingValueRequester<IComparisonMeasurement>,
                                                     IStatisticComparisonValueRequester
	{
		public StatisticComparisonValueRequester(INotifiableValue<ITimeRange> primaryRange,
		                                         INotifiableValue<ITimeRange> referenceRange,
		                                         IStatisticProvider primaryStatisticProvider,
		                                         IStatisticProvider referenceStatisticProvider,
		                                         StatisticCalculationTriggerFactory calculationTriggerFactory,
		                                         ComparisonMeasurementFactory comparisonMeasurementFactory,
		                                         UnitTag unitTag,
		                                         IUnitsDatabaseService unitsDatabaseService,
		                                         ITaskRunner taskRunner,
		                                         Func<ISemaphoreSlim> semaphoreSlimFactory,
		                                         [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
			: base(unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
		{
			m_primaryRange = primaryRange ?? throw new ArgumentNullException(nameof(primaryRange));
			m_referenceRange = referenceRange ?? throw new ArgumentNullException(nameof(referenceRange));
			PrimaryStatisticProvider = primaryStatisticProvider ?? throw new ArgumentNullException(nameof(primaryStatisticProvider));
			ReferenceStatisticProvider = referenceStatisticProvider ?? throw new ArgumentNullException(nameof(referenceStatisticProvider));
			m_calculationTriggerFactory = calculationTriggerFactory ?? throw new ArgumentNullException(nameof(calculationTriggerFactory));
			m_comparisonMeasurementFactory = comparisonMeasurementFactory ?? throw new ArgumentNullException(nameof(comparisonMeasurementFactory));
			// The result of the primary call is discarded, so this call serves only to throw. The
			// stored UnitTag comes from the reference provider's call with the same requested
			// unit.
			ThrowOrGetUnitTag(primaryStatisticProvider, unitTag);
			UnitTag = ThrowOrGetUnitTag(referenceStatisticProvider, unitTag);

			// Initialize the asynchronous operation state and associated locks.
			m_updateLock = (semaphoreSlimFactory ?? throw new ArgumentNullException(nameof(semaphoreSlimFactory)))();
			// Each side gets its own synchronizer, so starting a new primary task never touches
			// the token of a running reference task, and the reverse.
			m_primaryTaskCancellationSynchronizer = cancellationSynchronizerFactory();
			m_primaryRequiresUnitConversion = RequiresUnitConversion(primaryStatisticProvider, unitTag);
			m_referenceTaskCancellationSynchronizer = cancellationSynchronizerFactory();
			m_referenceRequiresUnitConversion = RequiresUnitConversion(referenceStatisticProvider, unitTag);

			m_primaryRange.ValueChanged += m_primaryRange_ValueChanged;
			m_referenceRange.ValueChanged += m_referenceRange_ValueChanged;
		}


		protected override void Dispose(bool disposing)
		{
			if (!m_isDisposed && disposing)
			{
				m_isDisposed = true;
				m_primaryRange.ValueChanged -= m_primaryRange_ValueChanged;
				m_referenceRange.ValueChanged -= m_referenceRange_ValueChanged;
			}

			base.Dispose(disposing);
		}


		public IStatisticProvider PrimaryStatisticProvider { get; }

		public IStatisticProvider ReferenceStatisticProvider { get; }


		/// <summary>
		/// Both range handlers do the same thing. RequestNewValueAsync works out which side changed
		/// by comparing each range with the one its cached task was started for.
		/// </summary>
		private async void m_primaryRange_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
		{
			await TriggerUpdateAsync().ConfigureAwait(false);
		}


		private async void m_referenceRange_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
		{
			await TriggerUpdateAsync().ConfigureAwait(false);
		}


		protected override async Task<IComparisonMeasurement> RequestNewValueAsync(CancellationToken cancellationToken)
		{
			// The scope is disposed when the method returns or throws, which releases the lock.
			// Waiting to enter the lock honours the request's token.
			using var scope = await m_updateLock.EnterAsync(cancellationToken).ConfigureAwait(false);

			// Copied once so that each side's comparison, cache update and task all use the same
			// range, even if the value changes while this runs.
			var primaryTimeRangeCopy = m_primaryRange.Value;
			var referenceTimeRangeCopy = m_referenceRange.Value;

			IComparisonMeasurement value = null;

			// If either range is null, no task is started and the result is null; the cached tasks
			// and ranges stay as they were.
			if (primaryTimeRangeCopy != null && referenceTimeRangeCopy != null)
			{
				var primaryTask = m_primaryTask;

				// Example: the primary range stays at A while the reference range moves from B to
				// C. The primary task for A is reused as is, and only a reference task for C is
				// started.
				if (!primaryTimeRangeCopy.Equals(m_primaryTaskRange))
				{
					m_primaryTaskRange = primaryTimeRangeCopy;
					primaryTask = m_primaryTask = await StartGetStatisticAsync(PrimaryStatisticProvider,
					                                                           primaryTimeRangeCopy,
					                                                           m_primaryTaskCancellationSynchronizer)
						                              .ConfigureAwait(false);
				}

				var referenceTask = m_referenceTask;

				if (!referenceTimeRangeCopy.Equals(m_referenceTaskRange))
				{
					m_referenceTaskRange = referenceTimeRangeCopy;
					referenceTask = m_referenceTask = await StartGetStatisticAsync(ReferenceStatisticProvider,
					                                                               referenceTimeRangeCopy,
					                                                               m_referenceTaskCancellationSynchronizer)
						                                  .ConfigureAwait(false);
				}

				// WhenAll returns results in argument order, so index 0 is the primary value and
				// index 1 the reference value.
				var awaitAllTask = Task.WhenAll(primaryTask, referenceTask);

				// The request token cancels only the wait. The statistic tasks run on their
				// synchronizers' tokens and stay cached, so a later request for the same ranges
				// can pick them up.
				var allValues = await WithCancellation(awaitAllTask, cancellationToken).ConfigureAwait(false);
				var primaryValue = TryPerformConversion(allValues[0], PrimaryStatisticProvider, m_primaryRequiresUnitConversion);
				var referenceValue = TryPerformConversion(allValues[1], ReferenceStatisticProvider, m_referenceRequiresUnitConversion);
				// The factory receives both values after conversion, with the primary value first.
				value = m_comparisonMeasurementFactory(primaryValue, referenceValue);
			}

			return value;
		}


		private bool m_isDisposed;
		/// <summary>
		/// Last started task for each side, paired with the range it was started for; both are read
		/// and replaced only while m_updateLock is held.
		/// </summary>
		private Task<IMeasurement> m_primaryTask;
		private ITimeRange m_primaryTaskRange;
		private Task<IMeasurement> m_referenceTask;
		private ITimeRange m_referenceTaskRange;
		private readonly INotifiableValue<ITimeRange> m_primaryRange;
		private readonly INotifiableValue<ITimeRange> m_referenceRange;
		private readonly StatisticCalculationTriggerFactory m_calculationTriggerFactory;
		private readonly ComparisonMeasurementFactory m_comparisonMeasurementFactory;
		private readonly ISemaphoreSlim m_updateLock;
		private readonly ICancellationSynchronizer m_primaryTaskCancellationSynchronizer;
		private readonly bool m_primaryRequiresUnitConversion;
		private readonly ICancellationSynchronizer m_referenceTaskCancellationSynchronizer;
		private readonly bool m_referenceRequiresUnitConversion;


		/// <summary>
		/// Returns the provider's task without awaiting it, so the caller can cache it; only
		/// obtaining the token source is awaited. The token comes from this side's synchronizer,
		/// not from the request, so the calculation can outlive a cancelled request.
		/// </summary>
		private async ValueTask<Task<IMeasurement>> StartGetStatisticAsync(IStatisticProvider statisticProvider, ITimeRange range, ICancellationSynchronizer cancellationSynchronizer)
		{
			var cancellationTokenSource = await cancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

			return statisticProvider.GetStatisticAsync(range, m_calculationTriggerFactory(), cancellationTokenSource.Token).AsTask();
		}


		private static async Task<T> WithCancellation<T>(Task<T> task, CancellationToken cancellationToken)
		{
			// The infinite delay completes only when the token is cancelled. This wait therefore
			// ends when either the task finishes or cancellation is requested, and WhenAny does
			// not throw for a cancelled delay.
			await Task.WhenAny(task, Task.Delay(Timeout.Infinite, cancellationToken)).ConfigureAwait(false);

			// Checked even if the task finished first, so a request cancelled by this point ends
			// with OperationCanceledException rather than a value.
			cancellationToken.ThrowIfCancellationRequested();

			// Awaiting the finished task yields its result or rethrows its exception.
			return await task.ConfigureAwait(false);
		}
	}
}
