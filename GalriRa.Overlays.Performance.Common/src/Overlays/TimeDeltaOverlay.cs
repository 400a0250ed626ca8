using System;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>This <see cref="IOverlay" /> provides time delta via its <see cref="Delta"/> property.</remarks>
    public class TimeDeltaOverlay : SingleChannelOverlay, ITimeDeltaOverlay
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="TimeDeltaOverlay" /> class.
        /// </summary>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        public TimeDeltaOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(Tags.ChannelTags.TimeDelta.Value, overlaysUnitSchemeProvider, OverlayTags.TimeDelta, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        /// <inheritdoc />
        public TimeSpan? Delta { get; private set; }


        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // Both a missing value and NaN become a null delta, so the overlay can show no delta;
            // 1.5 becomes 1.5 seconds.
            var newValue = value is { } v && !double.IsNaN(v.Value) ? (TimeSpan?)TimeSpan.FromSeconds(v.Value) : default;
            // Equals is used so two null deltas count as equal and do not report an update.
            if (!Equals(newValue, Delta))
            {
                Delta = newValue;
                return true;
            }

            return false;
        }
    }
}
