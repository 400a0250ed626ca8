/*
 * Supplies a single statistic for the current target time range in a chosen unit, and recomputes
 * it whenever the range changes. The constructor checks that the chosen unit fits the quantity of
 * the provider's unit and records whether the two differ. Each range change calls the base
 * TriggerUpdateAsync, which leads to RequestNewValueAsync. That method fetches the statistic for
 * the current range with a fresh calculation trigger and converts it from the provider's unit when
 * needed. It wraps the work in IsRequestInProgress, and Dispose unsubscribes from range changes
 * once.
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
using GalriRa.Tags.Schema;


namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
	public class StatisticRequester : OutingValueRequester<IMeasurement>,
                                      IStatisticRequester
	{
		public StatisticRequester(INotifiableValue<ITimeRange> targetRange,
		                          IStatisticProvider statisticProvider,
		                          StatisticCalculationTriggerFactory calculationTriggerFactory,
		                          UnitTag unitTag,
		                          IUnitsDatabaseService unitsDatabaseService,
		                          ITaskRunner taskRunner,
		                          Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
			: base(unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
		{
			m_targetRange = targetRange ?? throw new ArgumentNullException(nameof(targetRange));
			StatisticProvider = statisticProvider ?? throw new ArgumentNullException(nameof(statisticProvider));
			m_calculationTriggerFactory = calculationTriggerFactory ?? throw new ArgumentNullException(nameof(calculationTriggerFactory));
			var quantityTag = new QuantityTag(statisticProvider.UnitTag);

			if (!unitsDatabaseService.IsValidUnit(quantityTag, unitTag))
			{
				throw new NotSupportedException($"Unit '{unitTag}' is not a valid unit for quantity '{quantityTag}'.");
			}

			UnitTag = unitTag;
			// Decided once here so the tag comparison is not repeated per request. Equal tags skip
			// conversion entirely.
			m_requiresUnitConversion = unitTag != StatisticProvider.UnitTag;

			// Subscribed last, after the unit check has passed, so a constructor that throws
			// leaves no handler on the range.
			m_targetRange.ValueChanged += m_targetRange_ValueChanged;
		}

		protected override void Dispose(bool disposing)
		{
			if (!m_isDisposed && disposing)
			{
				m_isDisposed = true;
				m_targetRange.ValueChanged -= m_targetRange_ValueChanged;
			}

			base.Dispose(disposing);
		}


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

			// Read once so the null check and the request use the same range. A null range returns
			// null without calling the provider.
			var timeRange = m_targetRange.Value;

			if (timeRange != null)
			{
				value = await StatisticProvider.GetStatisticAsync(timeRange, m_calculationTriggerFactory(), cancellationToken).ConfigureAwait(false);

				// A measurement whose BoxedValue is null passes through unconverted, since there
				// is nothing to convert.
				if (m_requiresUnitConversion && value.BoxedValue != null)
				{
					var (isSuccessful, convertedValue) = UnitsDatabaseService.TryConvert(value, StatisticProvider.UnitTag, UnitTag);

					// Only a successful conversion replaces the value; otherwise the provider's
					// measurement is returned as it came.
					if (isSuccessful)
					{
						value = convertedValue;
					}
				}
			}

			IsRequestInProgress = false;

			return value;
		}


		private readonly bool m_requiresUnitConversion;
		private bool m_isDisposed;
		private bool m_isRequestInProgress;
		private readonly INotifiableValue<ITimeRange> m_targetRange;
		private readonly StatisticCalculationTriggerFactory m_calculationTriggerFactory;
	}
}
