namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Names the regions of an outing with no track.
/// </summary>
public interface IDefaultTimeRegionNameProvider : ITimeRegionNameProvider
{
}
