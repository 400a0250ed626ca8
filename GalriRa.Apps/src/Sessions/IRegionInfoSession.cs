namespace GalriRa.Apps.Sessions
{
    /// <summary>
    /// Provides information regarding the current region e.g. metric
    /// </summary>
    public interface IRegionInfoSession
    {
        /// <summary>
        /// If true, the current settings have metric set
        /// </summary>
        bool IsMetric { get; }
    }
}
