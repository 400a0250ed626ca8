namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Names regions by their sequence number.
/// </summary>
public interface ISequentialTimeRegionNameProvider : ITimeRegionNameProvider
{
}
