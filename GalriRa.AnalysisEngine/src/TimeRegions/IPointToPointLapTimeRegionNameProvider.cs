namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Names the runs of a point-to-point outing.
/// </summary>
public interface IPointToPointLapTimeRegionNameProvider : ITimeRegionNameProvider
{
}
