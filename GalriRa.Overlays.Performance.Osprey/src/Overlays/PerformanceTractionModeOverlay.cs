/*
 * Exposes the traction management channel as an integer Mode for display; -1 means there is no
 * value, either before any sample arrives or when a sample is null.
 */
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;

#nullable enable

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class PerformanceTractionModeOverlay : SingleChannelOverlay, IPerformanceTractionModeOverlay
    {
        public PerformanceTractionModeOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum) : base(
            ChannelTags.PerformanceTractionManagement.Value,
            overlaysUnitSchemeProvider,
            OverlayTags.PerformanceTractionMode,
            readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary
        )
        {
            Mode = -1;
        }

        public int Mode { get; private set; }

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // Returns true only when Mode changes, so repeated equal samples cause no update.
            int newMode = (int)(value?.Value ?? -1);

            if (newMode != Mode)
            {
                Mode = newMode;
                return true;
            }

            return false;
        }
    }
}
