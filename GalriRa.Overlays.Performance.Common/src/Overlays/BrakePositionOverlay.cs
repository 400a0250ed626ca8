using System;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>
    /// This <see cref="IOverlay" /> provides a ratio of values between 0.0 and 1.0 representing how hard the brake pedal is pressed.
    /// </remarks>
    public class BrakePositionOverlay : SingleChannelOverlay, IBrakePositionOverlay
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="BrakePositionOverlay" /> class.
        /// </summary>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        public BrakePositionOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(Tags.ChannelTags.BrakePosition.Value, overlaysUnitSchemeProvider, OverlayTags.BrakePosition, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        /// <inheritdoc />
        public double Position { get; private set; }

        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // The fraction is scaled to a 0-100 percentage and clamped; 0.42 gives 42, 1.3 gives
            // 100, and a missing value gives NaN.
            var newValue = value is null ? double.NaN : Math.Clamp(value.Value.Value * 100, 0, 100);
            // Returns true only when the value changed, so unchanged samples do not report an
            // update; since NaN never equals NaN, repeated missing values always report a change.
            if (newValue != Position)
            {
                Position = newValue;
                return true;
            }

            return false;
        }
    }
}
