/*
 * Statistic cell made of a minimum and a maximum single cell, plus its own dimmed flag. The flag
 * raises change notification through SetProperty.
 */
using System;
using Qualefen.Presentation;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the concrete implementation of <see cref="IRangeStatisticCell"/>.
	/// </summary>
	public class RangeStatisticCell : NotificationObject, IRangeStatisticCell
	{
		#region Fields

		private bool m_isDimmed;
		
		#endregion

		#region Constructor

		public RangeStatisticCell(Func<ISingleStatisticCell> statisticCellFactory)
		{
			if (statisticCellFactory == null)
			{
				throw new ArgumentNullException(nameof(statisticCellFactory));
			}

			// The factory is called twice, and Minimum and Maximum each hold what one call
			// returns.
			Minimum = statisticCellFactory.Invoke();
			Maximum = statisticCellFactory.Invoke();			
		}

		#endregion

		#region IRangeStatisticCell

		/// <inheritdoc/>
		public ISingleStatisticCell Minimum { get; }

		/// <inheritdoc/>
		public ISingleStatisticCell Maximum { get; }

		/// <inheritdoc/>
		public bool IsDimmed
		{
			get => m_isDimmed;
			set => SetProperty(ref m_isDimmed, value);
		}

		#endregion
	}
}
