/*
 * Keeps two on/off flags, one for each of two subscribed channels, and reads either the datum or
 * the primary source as the constructor chooses. The base class passes each new channel value to
 * OnNewChannelValue. That method turns the value into a boolean and returns true only when the
 * matching flag actually flips, so repeated identical readings report no change.
 */
using System.Collections.Generic;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class ActiveHandlingOverlay : MultiChannelOverlay, IActiveHandlingOverlay
    {
        public ActiveHandlingOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(
                new List<string> { ChannelTags.ElectronicStabilityControl.Value, ChannelTags.TractionControlSystem.Value },
                overlaysUnitSchemeProvider,
                OverlayTags.ActiveHandling,
                readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        public bool ElectronicStabilityControl { get; private set; }
        public bool TractionControlSystem { get; private set; }

        protected override bool OnNewChannelValue(string channelTag, OverlayValue? value, bool isDatum)
        {
            // A missing value counts as inactive, so losing the signal clears the flag. Any
            // positive reading, such as 0.5 or 3, counts as active; zero and negative readings do
            // not.
            bool active = value.HasValue ? value.Value.Value > 0 : false;

            if (channelTag == ChannelTags.ElectronicStabilityControl.Value)
            {
                if (active != ElectronicStabilityControl)
                {
                    ElectronicStabilityControl = active;
                    return true;
                }
            }
            else if (channelTag == ChannelTags.TractionControlSystem.Value)
            {
                if (active != TractionControlSystem)
                {
                    TractionControlSystem = active;
                    return true;
                }
            }

            return false;
        }
    }
}
