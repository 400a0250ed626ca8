/*
 * Measures each lap against a reference fastest lap and returns the results ordered by an injected
 * comparer. The one-argument Calculate finds the fastest lap and hands off to the two-argument
 * form. That form walks only Lap regions and skips the reference. It throws
 * ConsistencyCalculationException with a specific reason when nothing is left to compare.
 */
namespace GalriRa.AnalysisEngine.Coaching.TimeRegions
{
	using System.Diagnostics.CodeAnalysis;
	using Exceptions;
	using Qualefen.TimeRegions;
	using Qualefen.Extensions;

	public class LapConsistencyCalculator: ILapConsistencyCalculator
	{
		private readonly IComparer<LapConsistencyResult> m_comparer;

		public LapConsistencyCalculator(IComparer<LapConsistencyResult> comparer)
		{
			m_comparer = comparer.ThrowIfNull();
		}

		public IReadOnlyList<LapConsistencyResult> Calculate(ITimeRegionCollection timeRegions, CancellationToken cancellationToken = default)
		{
			timeRegions.ThrowIfNull();

			var (hasFastestLap, fastestLaps) = timeRegions.TryGetFastestLaps();

			if (!hasFastestLap)
				throw new ConsistencyCalculationException(
					"timeRegions does not contain a fastest lap.",
					ConsistencyCalculationFailureReason.NoFastestLap);

			// When several fastest laps are returned, only the first is the reference; the rest
			// are compared like any other lap.
			return Calculate(fastestLaps.First(), timeRegions, cancellationToken);
		}

		public IReadOnlyList<LapConsistencyResult> Calculate(ITimeRegion fastestLap, ITimeRegionCollection timeRegions, CancellationToken cancellationToken = default)
		{
			fastestLap.ThrowIfNull();
			timeRegions.ThrowIfNull();

			var result = new List<LapConsistencyResult>();
			// Records whether any Lap region was seen, to tell the NoLaps case from OnlyFastestLap
			// when the result ends up empty.
			bool isEmpty = true;
			var fastestLapDuration = fastestLap.Duration;

			foreach (var timeRegion in timeRegions.Where(r => r.Type == TimeRegionType.Lap))
			{
				cancellationToken.ThrowIfCancellationRequested();

				isEmpty = false;

				// The reference is excluded by identity, not equality, so a different region
				// instance with equal values is still compared.
				if (!ReferenceEquals(timeRegion, fastestLap))
				{
					// The delta is the fastest duration minus this lap's, so a 90 s reference
					// against a 92.5 s lap gives -2.5 s; longer laps yield negative deltas.
					var delta = fastestLapDuration - timeRegion.Duration;

					result.Add(new LapConsistencyResult(delta, timeRegion));
				}
			}

			if (result.Count == 0)
			{
				if (isEmpty)
					throw new ConsistencyCalculationException("timeRegions contains no laps.",
						ConsistencyCalculationFailureReason.NoLaps);
				else
					throw new ConsistencyCalculationException("timeRegions only contains the fastestLap.",
						ConsistencyCalculationFailureReason.OnlyFastestLap);
			}

			// With LapConsistencyResultDeltaComparer the sort is ascending by delta, so -3 s comes
			// before -1 s and the laps furthest from the reference lead.
			result.Sort(m_comparer);

			return result;
		}
	}

	[ExcludeFromCodeCoverage]
	public readonly record struct LapConsistencyResult(TimeSpan Delta, ITimeRegion Lap);

	public class LapConsistencyResultDeltaComparer: IComparer<LapConsistencyResult>
	{
		public int Compare(LapConsistencyResult x, LapConsistencyResult y)
		{
			return x.Delta.CompareTo(y.Delta);
		}
	}
}
