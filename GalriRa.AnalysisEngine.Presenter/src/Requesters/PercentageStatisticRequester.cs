/*
 * Supplies a percentage statistic for the time range that the target range currently holds, and
 * recomputes it whenever that range changes. The constructor checks the source channel's unit
 * against the quantity derived from the provider's unit, then subscribes to range changes. Each
 * change calls the base TriggerUpdateAsync, which leads to RequestNewValueAsync. That method asks
 * the provider for the statistic with a fresh calculation trigger and the request's token. It
 * wraps the work in IsRequestInProgress so that listeners can show a busy state. Dispose
 * unsubscribes once, so a disposed requester stops reacting to range changes.
 */
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;

using System;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;


namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
	public class PercentageStatisticRequester : OutingValueRequester<IMeasurement>,
                                                IPercentageStatisticRequester
	{
		public PercentageStatisticRequester(INotifiableValue<ITimeRange> targetRange,
		                                    IStatisticProvider statisticProvider,
		                                    StatisticCalculationTriggerFactory calculationTriggerFactory,
		                                    UnitTag sourceChannelUnitTag,
		                                    IUnitsDatabaseService unitsDatabaseService,
		                                    ITaskRunner taskRunner,
		                                    Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
			: base(unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
		{
			m_targetRange = targetRange ?? throw new ArgumentNullException(nameof(targetRange));
			StatisticProvider = statisticProvider ?? throw new ArgumentNullException(nameof(statisticProvider));
			m_calculationTriggerFactory = calculationTriggerFactory ?? throw new ArgumentNullException(nameof(calculationTriggerFactory));

			// The quantity comes from the provider's unit, not from the source channel's unit, so
			// the check below fails when the channel measures a different quantity than the
			// statistic does.
			var quantityTag = new QuantityTag(statisticProvider.UnitTag);

			if (!unitsDatabaseService.IsValidUnit(quantityTag, sourceChannelUnitTag))
			{
				throw new NotSupportedException($"Unit '{sourceChannelUnitTag}' is not a valid unit for quantity '{quantityTag}'.");
			}

			// Subscribed last, after every check has passed, so a constructor that throws leaves
			// no handler attached to the range.
			m_targetRange.ValueChanged += m_targetRange_ValueChanged;
		}

		protected override void Dispose(bool disposing)
		{
			// m_isDisposed makes repeated Dispose calls unsubscribe only once, while base.Dispose
			// still runs on each call.
			if (!m_isDisposed && disposing)
			{
				m_isDisposed = true;
				m_targetRange.ValueChanged -= m_targetRange_ValueChanged;
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Fixed to percent whatever the provider's or source channel's unit is; no conversion is
		/// applied to the result.
		/// </summary>
		public override UnitTag UnitTag => UnitTags.Percent;


		protected IStatisticProvider StatisticProvider { get; }

		public bool IsRequestInProgress
		{
			get => m_isRequestInProgress;

			private set
			{
				// Raising the event only on a real change means listeners never get a duplicate
				// notification for the same state.
				if (m_isRequestInProgress != value)
				{
					m_isRequestInProgress = value;
					IsRequestInProgressChanged?.Invoke(this, value);
				}
			}
		}


		public event EventHandler<bool> IsRequestInProgressChanged;


		/// <summary>
		/// An async void handler cannot be awaited by the event source, so errors from the update
		/// are caught here rather than left to escape the handler.
		/// </summary>
		private async void m_targetRange_ValueChanged(object sender, ValueChangedEventArgs<ITimeRange> eventArgs)
		{
			try
			{
				await TriggerUpdateAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				// No caller can observe an error from an event handler; the next range change retries.
			}
		}


		protected override async Task<IMeasurement> RequestNewValueAsync(CancellationToken cancellationToken)
		{
			IsRequestInProgress = true;

			IMeasurement value = null;

			// Read once so the null check and the request use the same range even if it changes
			// meanwhile. A null range yields a null measurement without calling the provider.
			var timeRange = m_targetRange.Value;

			if (timeRange != null)
			{
				// The factory makes a new calculation trigger for every request.
				value = await StatisticProvider.GetStatisticAsync(timeRange, m_calculationTriggerFactory(), cancellationToken).ConfigureAwait(false);
			}

			IsRequestInProgress = false;

			return value;
		}


		private bool m_isDisposed;
		private bool m_isRequestInProgress;
		private readonly INotifiableValue<ITimeRange> m_targetRange;
		private readonly StatisticCalculationTriggerFactory m_calculationTriggerFactory;
	}
}
