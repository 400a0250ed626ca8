using System;
using System.Collections.Generic;
using Qualefen.TimeRegions;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the concrete implementation of <see cref="IStatisticsCollection"/>.
	/// </summary>
	public class StatisticsCollection : IStatisticsCollection
	{
		/// <summary>
		/// Instantiates an instance of type <see cref="StatisticsCollection"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"></exception>
		public StatisticsCollection(ITimeRegionCollection timeRegions, IEnumerable<IStatisticsRow> rows)
		{
			// Holds the shared time regions together with the rows laid out against them; neither
			// may be null.
			TimeRegions = timeRegions ?? throw new ArgumentNullException(nameof(timeRegions));
			Rows = rows ?? throw new ArgumentNullException(nameof(rows));
		}

		/// <inheritdoc/>
		public ITimeRegionCollection TimeRegions { get; }

		/// <inheritdoc/>
		public IEnumerable<IStatisticsRow> Rows { get; }
	}
}
