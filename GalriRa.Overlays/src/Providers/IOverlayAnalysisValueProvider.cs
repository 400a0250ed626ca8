namespace GalriRa.Overlays.Providers
{
    /// <summary>
    /// Value provider for one channel of an analysis data span; it publishes the channel's value
    /// at the span's cursor.
    /// </summary>
    public interface IOverlayAnalysisValueProvider : IOverlayValueProvider
    {
    }
}
