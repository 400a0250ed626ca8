/*
 * Shared base for statistics rows. It checks and stores the title, the cells, the time regions and
 * the format string. It exposes HighlightedCell with change notification, and only derived rows
 * can set it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.TimeRegions;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides a common base for implementations of <see cref="IStatisticsRow"/>.
	/// </summary>
	public abstract class StatisticsRow : NotificationObject, IStatisticsRow
	{
		private IStatisticCell m_highlightedCell;
		
		/// <summary>
		/// Title and stringFormat go through ThrowIfNullOrWhiteSpace, null cells or regions throw,
		/// and subTitle is stored without any check.
		/// </summary>
		public StatisticsRow(string title, IEnumerable<IStatisticCell> cells, ITimeRegionCollection timeRegions, string stringFormat, string subTitle = null)
		{
			Title = title.ThrowIfNullOrWhiteSpace(nameof(title));
			SubTitle = subTitle;
			Cells = cells ?? throw new ArgumentNullException(nameof(cells));
			TimeRegions = timeRegions ?? throw new ArgumentNullException(nameof(timeRegions));
			StringFormat = stringFormat.ThrowIfNullOrWhiteSpace(nameof(stringFormat));
		}
		
		/// <inheritdoc/>
		public abstract Task InitializeAsync(CancellationToken cancellationToken = default);

		/// <inheritdoc/>
		protected ITimeRegionCollection TimeRegions { get; }

		/// <inheritdoc/>
		public string Title { get; }

		/// <inheritdoc/>
		public string SubTitle { get; }
		
		/// <inheritdoc/>
		public IEnumerable<IStatisticCell> Cells { get; }

		/// <inheritdoc/>
		public IStatisticCell HighlightedCell
		{
			get => m_highlightedCell;
			// The setter is protected, so only derived rows write their calculation result here,
			// and SetProperty raises change notification.
			protected set => SetProperty(ref m_highlightedCell, value);
		}
		
		/// <inheritdoc/>
		public string StringFormat { get; }
	}		
}
