/*
 * Statistics row of single cells with one highlight calculator. InitializeAsync subscribes to each
 * cell's ValueChanged and runs the first pass. Each later value change starts another pass under
 * the shared semaphore and cancellation synchronizer. The result replaces HighlightedCell, and
 * Dispose unsubscribes the handlers and releases the synchronizer.
 */
using System;
using System.Collections.Generic;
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
	/// Provides the default implementation of <see cref="ISingleStatisticsRow"/>.
	/// </summary>
	public class SingleStatisticsRow : StatisticsRow, ISingleStatisticsRow
	{
		#region Fields
		
		private readonly object m_lock = new object();
		private bool m_isDisposed;
		private readonly IEnumerable<ISingleStatisticCell> m_cells;
		private readonly IHighlightedCellCalculator m_highlightedCellCalculator;
		private readonly IDispatcher m_dispatcher;
		private readonly ISemaphoreSlim m_semaphore;
		private readonly Owned<ICancellationSynchronizer> m_cancellationSynchronizer;

		#endregion

		#region Constructors

		public SingleStatisticsRow(string title, IEnumerable<ISingleStatisticCell> cells, IHighlightedCellCalculator highlightedCellCalculator,
			ITimeRegionCollection timeRegions, IDispatcher dispatcher, Func<ISemaphoreSlim> semaphoreFactory, Func<Owned<ICancellationSynchronizer>> cancellationSynchronizerFactory, 
			string stringFormat, string subTitle = null)
			: base(title, cells, timeRegions, stringFormat, subTitle)
		{
			if (semaphoreFactory == null)
			{
				throw new ArgumentNullException(nameof(semaphoreFactory));
			}
			if (cancellationSynchronizerFactory == null)
			{
				throw new ArgumentNullException(nameof(cancellationSynchronizerFactory));
			}

			m_highlightedCellCalculator = highlightedCellCalculator ?? throw new ArgumentNullException(nameof(highlightedCellCalculator));
			m_dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));

			m_semaphore = semaphoreFactory.Invoke();
			m_cancellationSynchronizer = cancellationSynchronizerFactory.Invoke();

			// The sequence is stored as given, not copied, and is enumerated again on each
			// subscribe, unsubscribe and pass. It must therefore yield the same cells each time.
			m_cells = cells;
		}

		#endregion

		#region Overrides of StatisticsRow

		/// <inheritdoc/>
		public override Task InitializeAsync(CancellationToken cancellationToken = default)
		{
			foreach (var cell in m_cells)
			{
				cell.ValueChanged += Cell_ValueChanged;
			}

			// The pass task is returned directly, so a failure or cancellation of the first pass
			// reaches the caller of InitializeAsync.
			return UpdateHighlightedCellAsync(cancellationToken);
		}

		#endregion

		#region Implementation of IDisposable

		public void Dispose()
		{
			Dispose(true);			
			GC.SuppressFinalize(this);
		}
	
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !m_isDisposed)
			{
				m_isDisposed = true;

				foreach (var cell in m_cells)
				{
					cell.ValueChanged -= Cell_ValueChanged;
				}

				m_cancellationSynchronizer.Dispose();
			}
		}
				
		#endregion

		/// <summary>
		/// Being async void, the handler lets the value setter return at once; the cancellation of
		/// a pass ends quietly here.
		/// </summary>
		private async void Cell_ValueChanged(object sender, IMeasurement e)
		{
			try
			{
				await UpdateHighlightedCellAsync().ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				// A newer pass replaced this one.
			}
		}

		private async Task UpdateHighlightedCellAsync(CancellationToken cancellationToken = default)
		{
			using (var cancellationTokenSource = await m_cancellationSynchronizer.Value.AcquireAsync(cancellationToken).ConfigureAwait(false))
			{
				// The same token covers the semaphore wait and the calculation, so a cancelled
				// pass never assigns HighlightedCell.
				using (await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
				{
					var cell = await m_highlightedCellCalculator.CalculateAsync(m_cells, TimeRegions, cancellationTokenSource.Token).ConfigureAwait(false);

					// The calculator's result is stored as is: HighlightedCell becomes null when
					// no cell has a numeric value.
					HighlightedCell = cell;
				}
			}
		}
	}
}
