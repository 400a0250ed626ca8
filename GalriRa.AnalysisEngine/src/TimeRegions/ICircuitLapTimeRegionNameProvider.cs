namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Names the laps of a circuit outing.
/// </summary>
public interface ICircuitLapTimeRegionNameProvider : ITimeRegionNameProvider
{
}
