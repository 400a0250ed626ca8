namespace GalriRa.AnalysisEngine.TimeRegions.Collections
{
  /// <summary>
  /// Identifies a set of secondary time regions by the time range and the track definition they were
  /// calculated from; used as a cache key.
  /// </summary>
  public interface ISecondaryTimeRegionRecord
  {
  }
}
