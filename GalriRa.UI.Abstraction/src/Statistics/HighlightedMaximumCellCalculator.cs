using Qualefen.Threading;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the concrete implementation of the <see cref="HighlightedCellCalculatorBase"/> for the highest cell.
	/// </summary>
	public class HighlightedMaximumCellCalculator : HighlightedCellCalculatorBase, IHighlightedMaximumCellCalculator
	{
		#region Constructor

		/// <summary>
		/// Instantiates an instance of type <see cref="HighlightedMaximumCellCalculator"/>.
		/// </summary>
		public HighlightedMaximumCellCalculator(ITaskRunner taskRunner)
			: base(taskRunner)
		{
		}

		#endregion		
		
		#region HighlightedCellCalculatorBase Abstract Overrides

		/// <inheritdoc/>
		protected override bool IsNewHighlightedValue(double value, double currentHighlightedValue)
		{
			// Strictly greater, so on a tie the earlier cell stays the returned one.
			return value > currentHighlightedValue;
		}

		#endregion
	}
}
