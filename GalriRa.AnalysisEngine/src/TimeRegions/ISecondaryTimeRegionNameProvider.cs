namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Names the track segments of an outing.
/// </summary>
public interface ISecondaryTimeRegionNameProvider : ITimeRegionNameProvider
{
}
