namespace GalriRa.Overlays
{
    /// <summary>
    /// Context of an analysis, as built by <see cref="AnalysisContextFactory"/>.
    /// </summary>
    public interface IAnalysisContext
    {
    }
}
