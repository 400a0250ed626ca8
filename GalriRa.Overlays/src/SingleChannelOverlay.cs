/*
 * Narrows the multi-channel base to one channel: the constructor wraps the tag in a one-element
 * array, and the sealed override drops the tag before calling the single-channel
 * OnNewChannelValue.
 */
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Schema;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;

namespace GalriRa.Overlays
{
    public abstract class SingleChannelOverlay : MultiChannelOverlay, IOverlay
    {
        protected sealed override bool OnNewChannelValue(
            string channelTag,
            OverlayValue? value,
            bool isDatum)
        {
            return OnNewChannelValue(value, isDatum);
        }

        protected abstract bool OnNewChannelValue(OverlayValue? value, bool isDatum);

        /// <summary>
        /// A null or blank tag still fails here, because the base constructor checks each element
        /// of the array.
        /// </summary>
        protected SingleChannelOverlay(
            string channelTag,
            IOverlaysUnitSchemeProvider unitSchemeProvider,
            OverlayTag overlayTag,
            OverlayDataSource overlayDataSource)
            : base(
                new[] { channelTag },
                unitSchemeProvider,
                overlayTag,
                overlayDataSource)
        {
        }
    }
}
