/*
 * Marks the extreme cell of a statistics row. Each cell is paired by position with a time region.
 * Only numeric values are compared, and a derived class supplies the comparison. The scan runs
 * through the task runner: it clears every cell's flag, tracks the best value so far and groups
 * the cells by value. It then flags every cell that holds the winning value and returns the first
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides a base for calculating a highlighted cell for a statistics table.
	/// </summary>
	public abstract class HighlightedCellCalculatorBase : IHighlightedCellCalculator
	{
		#region Fields

		private readonly ITaskRunner m_taskRunner;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// A test to determine whether a certain value is a new highlighted value.
		/// </summary>
		/// <param name="value">The value of the cell in question.</param>
		/// <param name="currentHighlightedValue">The current highlighted value.</param>
		/// <returns>The result of the test.</returns>
		protected abstract bool IsNewHighlightedValue(double value, double currentHighlightedValue);

		#endregion

		protected HighlightedCellCalculatorBase(ITaskRunner taskRunner)
		{
			m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));
		}

		/// <inheritdoc/>
		public async Task<ISingleStatisticCell> CalculateAsync(IEnumerable<ISingleStatisticCell> cells, ITimeRegionCollection timeRegions, CancellationToken cancellationToken = default)
		{
			if (cells == null)
			{
				throw new ArgumentNullException(nameof(cells));
			}

			if (timeRegions == null)
			{
				throw new ArgumentNullException(nameof(timeRegions));
			}

			// Regions are read by index alongside the cell enumeration, so the two counts must
			// match; for example, 5 cells with 4 regions throw here.
			if (cells.Count() != timeRegions.Count)
			{
				throw new ArgumentException($"{nameof(cells)} must have the same number of elements as {nameof(timeRegions)}.");
			}
						
			var result = await m_taskRunner
				.RunAsync<ISingleStatisticCell>(() =>
				{
					ISingleStatisticCell cellToHighlight = null;
					double? highlightedValue = null;

					var valueToCells = new Dictionary<double?, IList<ISingleStatisticCell>>();

					// If any region has the Value type, only cells at Value regions compete; if no
					// region has that type, every cell competes.
					var weHaveValueCells = timeRegions.Any(r => r.Type == TimeRegionType.Value);

					var regionIndex = 0;
					foreach (var cell in cells)
					{
						cancellationToken.ThrowIfCancellationRequested();

						// Every cell is cleared, including cells that do not compete, so no flag
						// from an earlier pass survives.
						cell.IsHighlighted = false;

						var region = timeRegions[regionIndex];

						if (!weHaveValueCells || region.Type == TimeRegionType.Value)
						{				
							var (valuesChanged, newValue) = ShouldBeHighlighted(highlightedValue, cell, valueToCells);
							
							if (valuesChanged)
							{
								highlightedValue = newValue;
							}
						}						

						regionIndex++;
					}
										
					// highlight all cells with a value equal to the highlighted value
					if (highlightedValue.HasValue && valueToCells.TryGetValue(highlightedValue, out var newCells) == true)
					{
						// All cells equal to the winner are flagged, and the first one in
						// enumeration order is returned. For example, with a greater-than test and
						// values 3, 7 and 7, the winner becomes 7 at the second cell and stays 7,
						// so both sevens are flagged and the first is returned. If no cell has a
						// numeric value, null is returned.
						cellToHighlight = newCells.FirstOrDefault();

						foreach (var cell in newCells)
						{
							cancellationToken.ThrowIfCancellationRequested();

							cell.IsHighlighted = true;
						}
					}

					return cellToHighlight;
				}, cancellationToken)
				.ConfigureAwait(false);

			return result;
		}

		private (bool valuesChanged, double? value) ShouldBeHighlighted(double? currentHighlightedValue, ISingleStatisticCell cell, 
			Dictionary<double?, IList<ISingleStatisticCell>> valueToCells)
		{
			var highestHighlightedValue = currentHighlightedValue;

			double? cellValue = null;

			// Null values and values that throw InvalidCastException or FormatException on
			// conversion neither compete nor enter the map.
			if (cell.Value?.BoxedValue != null)
			{
				try
				{
					cellValue = Convert.ToDouble(cell.Value.BoxedValue, CultureInfo.InvariantCulture);
					
					if (!currentHighlightedValue.HasValue || IsNewHighlightedValue(cellValue.Value, currentHighlightedValue.Value))
					{
						highestHighlightedValue = cellValue;
					}
				}
				catch (Exception ex) when (ex is InvalidCastException || ex is FormatException)
				{
					// do nothing, ignoring cell
				}
			}
			
			// maintain mapping of values to cells
			if (cellValue.HasValue)
			{
				if (!valueToCells.TryGetValue(cellValue, out var cells))
				{
					cells = new List<ISingleStatisticCell>();

					valueToCells.Add(cellValue, cells);
				}
				
				cells.Add(cell);
			}

			// The first numeric value always wins because the current value is null, and a value
			// that ties the current one does not count as a change.
			return (highestHighlightedValue != currentHighlightedValue, highestHighlightedValue);
		}
	}
}
