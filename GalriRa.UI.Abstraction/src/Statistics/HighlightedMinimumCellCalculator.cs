using Qualefen.Threading;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the concrete implementation for the <see cref="HighlightedCellCalculatorBase"/> for the lowest cell.
	/// </summary>
	public class HighlightedMinimumCellCalculator : HighlightedCellCalculatorBase, IHighlightedMinimumCellCalculator
	{
		#region Constructor

		/// <summary>
		/// Instantiates an instance of type <see cref="HighlightedMinimumCellCalculator"/>.
		/// </summary>
		public HighlightedMinimumCellCalculator(ITaskRunner taskRunner)
			: base(taskRunner)
		{
		}

		#endregion
		
		#region HighlightedCellCalculatorBase Abstract Overrides

		/// <inheritdoc/>
		protected override bool IsNewHighlightedValue(double value, double currentHighlightedValue)
		{
			// Strictly less, so on a tie the earlier cell stays the returned one.
			return value < currentHighlightedValue;
		}
		
		#endregion
	}
}
