using System;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>
    /// This <see cref="IOverlay" /> provides a ratio of values between 0.0 and 1.0 representing how hard the throttle pedal is pressed.
    /// </remarks>
    public class ThrottlePositionOverlay : SingleChannelOverlay, IThrottlePositionOverlay
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ThrottlePositionOverlay" /> class.
        /// </summary>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        public ThrottlePositionOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(Tags.ChannelTags.ThrottlePosition.Value, overlaysUnitSchemeProvider, OverlayTags.ThrottlePosition, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        /// <inheritdoc />
        public double Position { get; private set; }

        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // The fraction is scaled to a 0-100 percentage and clamped; 0.75 gives 75, -0.1 gives
            // 0.
            var newValue = value is null ? double.NaN : Math.Clamp(value.Value.Value * 100, 0, 100);
            if (newValue != Position)
            {
                Position = newValue;
                return true;
            }

            return false;
        }
    }
}
