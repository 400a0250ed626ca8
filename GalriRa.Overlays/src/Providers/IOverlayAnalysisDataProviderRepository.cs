namespace GalriRa.Overlays.Providers
{
    /// <summary>
    /// Data provider repository over analysis data spans: the main run's span and, when given, the
    /// reference run's span.
    /// </summary>
    public interface IOverlayAnalysisDataProviderRepository : IOverlayDataProviderRepository
    {
    }
}
