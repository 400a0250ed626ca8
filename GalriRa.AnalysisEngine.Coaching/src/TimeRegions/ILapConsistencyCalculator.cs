/*
 * Computes per-lap consistency results from a collection of time regions, either from the regions
 * alone or against an explicitly given fastest lap.
 */
#region Usings
using Qualefen.TimeRegions;
using System.Collections.Generic;
using System.Threading;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.TimeRegions;

public interface ILapConsistencyCalculator
{
    IReadOnlyList<LapConsistencyResult> Calculate(ITimeRegionCollection timeRegions, CancellationToken cancellationToken = default);
    IReadOnlyList<LapConsistencyResult> Calculate(ITimeRegion fastestLap, ITimeRegionCollection timeRegions, CancellationToken cancellationToken = default);
}
