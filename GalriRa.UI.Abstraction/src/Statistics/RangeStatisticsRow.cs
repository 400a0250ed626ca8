/*
 * Statistics row whose cells each hold a minimum and a maximum. Two separate highlight passes run,
 * one over all the minimums and one over all the maximums. Each pass has its own semaphore and
 * cancellation synchronizer, so the two never wait on each other. The winners' values are copied
 * into a single range cell that is exposed as HighlightedCell. Passes start from InitializeAsync
 * and then again whenever any minimum or maximum value changes, until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the default implementation of <see cref="IRangeStatisticsRow"/>.
	/// </summary>
	public class RangeStatisticsRow : StatisticsRow, IRangeStatisticsRow
	{
		#region Fields
		
		private bool m_isDisposed;
		private readonly IEnumerable<IRangeStatisticCell> m_cells;
		private readonly IEnumerable<ISingleStatisticCell> m_minimumCells;
		private readonly IEnumerable<ISingleStatisticCell> m_maximumCells;
		private readonly IRangeStatisticCell m_highlightedCell;
		private readonly IHighlightedMaximumCellCalculator m_highlightedMaximumCellCalculator;
		private readonly IHighlightedMinimumCellCalculator m_highlightedMinimumCellCalculator;
		private readonly IDispatcher m_dispatcher;
		/// <summary>
		/// Two semaphores let at most one minimum pass and one maximum pass write their results at
		/// a time.
		/// </summary>
		private readonly ISemaphoreSlim m_minSemaphore;
		private readonly ISemaphoreSlim m_maxSemaphore;
		/// <summary>
		/// These are Owned instances, so Dispose releases each one's lifetime scope along with it.
		/// </summary>
		private readonly Owned<ICancellationSynchronizer> m_minCancellationSynchronizer;
		private readonly Owned<ICancellationSynchronizer> m_maxCancellationSynchronizer;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Instantiates an instance of type <see cref="RangeStatisticsRow"/>.
		/// </summary>
		/// <param name="cells">The statistic cells for the row.</param>
		public RangeStatisticsRow(string title, IEnumerable<IRangeStatisticCell> cells, IHighlightedMaximumCellCalculator highlightedMaximumCellCalculator,
			IHighlightedMinimumCellCalculator highlightedMinimumCellCalculator, ITimeRegionCollection timeRegions, Func<IRangeStatisticCell> rangeStatisticCellFactory, IDispatcher dispatcher, 
			Func<ISemaphoreSlim> semaphoreFactory, Func<Owned<ICancellationSynchronizer>> cancellationSynchronizerFactory, string stringFormat, string subTitle = null)
			: base(title, cells, timeRegions, stringFormat, subTitle)
		{
			if (rangeStatisticCellFactory == null)
			{
				throw new ArgumentNullException(nameof(rangeStatisticCellFactory));
			}
			if (semaphoreFactory == null)
			{
				throw new ArgumentNullException(nameof(semaphoreFactory));
			}
			if (cancellationSynchronizerFactory == null)
			{
				throw new ArgumentNullException(nameof(cancellationSynchronizerFactory));
			}

			m_highlightedMaximumCellCalculator = highlightedMaximumCellCalculator ?? throw new ArgumentNullException(nameof(highlightedMaximumCellCalculator));
			m_highlightedMinimumCellCalculator = highlightedMinimumCellCalculator ?? throw new ArgumentNullException(nameof(highlightedMinimumCellCalculator));
			m_dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
			
			// The base constructor has already thrown on null cells. The cells are copied to an
			// array once, so subscribing, unsubscribing and every pass all see the same cells.
			m_cells = cells.ToArray();
			m_minimumCells = m_cells.Select(c => c.Minimum).ToArray();
			m_maximumCells = m_cells.Select(c => c.Maximum).ToArray();

			m_minSemaphore = semaphoreFactory.Invoke();
			m_maxSemaphore = semaphoreFactory.Invoke();
			m_minCancellationSynchronizer = cancellationSynchronizerFactory.Invoke();
			m_maxCancellationSynchronizer = cancellationSynchronizerFactory.Invoke();			

			// The highlighted cell is one range cell that is made once and updated in place.
			// Bindings to HighlightedCell therefore see value changes rather than a new object.
			m_highlightedCell = rangeStatisticCellFactory.Invoke();
			HighlightedCell = m_highlightedCell;
		}
		
		#endregion

		#region Overrides of StatisticsRow

		/// <inheritdoc/>
		public override async Task InitializeAsync(CancellationToken cancellationToken = default)
		{
			// Handlers are attached before the first passes start, so a value change during
			// initialization also triggers a pass.
			foreach (var cell in m_cells)
			{
				cell.Minimum.ValueChanged += Minimum_ValueChanged;
				cell.Maximum.ValueChanged += Maximum_ValueChanged;
			}

			// The minimum and maximum passes start together and run at the same time. WhenAll
			// surfaces a failure from either of them.
			var minimumTask = UpdateMinimumHighlightedCellAsync(cancellationToken);
			var maximumTask = UpdateMaximumHighlightedCellAsync(cancellationToken);

			await Task.WhenAll(minimumTask, maximumTask)
				.ConfigureAwait(false);
		}

		#endregion

		#region Implementation of IDisposable

		/// <inheritdoc/>
		public void Dispose()
		{
			Dispose(true);
			
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Applies dispose logic in derived classes.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// The flag makes a second Dispose do nothing. Detaching the handlers stops the cells
			// from keeping this row reachable and from starting further passes.
			if (disposing && !m_isDisposed)
			{
				m_isDisposed = true;

				foreach (var cell in m_cells)
				{
					cell.Minimum.ValueChanged -= Minimum_ValueChanged;
					cell.Maximum.ValueChanged -= Maximum_ValueChanged;
				}
				
				m_minCancellationSynchronizer.Dispose();
				m_maxCancellationSynchronizer.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Being async void, the handler does not block the cell that raised the event; the pass's
		/// cancellation is absorbed here.
		/// </summary>
		private async void Minimum_ValueChanged(object sender, IMeasurement e)
		{
			try
			{
				await UpdateMinimumHighlightedCellAsync().ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				// A newer pass superseded this one.
			}
		}

		private async void Maximum_ValueChanged(object sender, IMeasurement e)
		{
			try
			{
				await UpdateMaximumHighlightedCellAsync().ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				// A newer pass superseded this one.
			}
		}

		private async Task UpdateMinimumHighlightedCellAsync(CancellationToken cancellationToken = default)
		{
			// The synchronizer's token governs both the semaphore wait and the calculation. If it
			// is cancelled at either point, the pass ends with OperationCanceledException and
			// writes nothing.
			using (var cancellationTokenSource = await m_minCancellationSynchronizer.Value.AcquireAsync(cancellationToken).ConfigureAwait(false))
			{
				using (await m_minSemaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
				{
					var cell = await m_highlightedMinimumCellCalculator.CalculateAsync(m_minimumCells, TimeRegions, cancellationTokenSource.Token).ConfigureAwait(false);

					// If no minimum has a numeric value, the result is null and the highlighted
					// minimum is cleared.
					m_highlightedCell.Minimum.Value = cell?.Value;
				}
			}
		}

		private async Task UpdateMaximumHighlightedCellAsync(CancellationToken cancellationToken = default)
		{
			using (var cancellationTokenSource = await m_maxCancellationSynchronizer.Value.AcquireAsync(cancellationToken).ConfigureAwait(false))
			{
				using (await m_maxSemaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
				{
					var cell = await m_highlightedMaximumCellCalculator.CalculateAsync(m_maximumCells, TimeRegions, cancellationTokenSource.Token).ConfigureAwait(false);

					// If no maximum has a numeric value, the result is null and the highlighted
					// maximum is cleared.
					m_highlightedCell.Maximum.Value = cell?.Value;
				}
			}
		}
	}
}
