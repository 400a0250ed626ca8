namespace GalriRa.AnalysisEngine.Tracks
{
    /// <summary>
    /// Identifies an outing's track by the outing and the time range the track was generated from;
    /// used as a cache key.
    /// </summary>
    public interface IOutingTrackRecord
    {
    }
}
