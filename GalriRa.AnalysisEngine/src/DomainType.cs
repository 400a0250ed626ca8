namespace GalriRa.AnalysisEngine
{
    /// <summary>
    /// <para>Data domain - time or distance.</para>
    /// </summary>
    public enum DomainType
    {
        /// <summary>
        /// <para>Outing data presented on a time basis.</para>
        /// </summary>
        Time,

        /// <summary>
        /// <para>Outing data presented on a distance basis.</para>
        /// </summary>
        Distance
    }
}
