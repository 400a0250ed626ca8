using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>This <see cref="IOverlay" /> is responsible for gear number of the vehicle.</remarks>
    public class GearOverlay : SingleChannelOverlay, IGearOverlay
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="GearOverlay" /> class.
        /// </summary>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        public GearOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(Tags.ChannelTags.GearNumber.Value, overlaysUnitSchemeProvider, OverlayTags.Gear, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        /// <summary>
        /// Gets the current gear of the vehicle.
        /// </summary>
        public int Gear { get; private set; }

        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // A missing value maps to gear -2, so a missing reading shows as a change from any
            // real gear; the value is truncated toward zero by the cast.
            var newValue = value is null ? -2  : (int)value.Value.Value;
            if (newValue != Gear)
            {
                Gear = newValue;
                return true;
            }

            return false;
        }
    }
}
