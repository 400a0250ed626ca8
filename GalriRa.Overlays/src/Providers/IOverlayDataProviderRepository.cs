/*
 * Looks up a value provider per channel tag and a playback context, each for primary or datum
 * data.
 */
using GalriRa.AnalysisEngine.Presenter.Contexts;

namespace GalriRa.Overlays.Providers
{
    public interface IOverlayDataProviderRepository
    {
        IOverlayValueProvider GetFor(string channelTag, bool isDatum = false);
        IOverlayPlaybackContext GetContext(bool isDatum = false);
    }
}
