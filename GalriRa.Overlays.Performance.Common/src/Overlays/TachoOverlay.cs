using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using Qualefen.Extensions;
using Qualefen.Services;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>This <see cref="IOverlay" /> provides RPM state in revolutions per minute via its <see cref="Rpm"/> property.</remarks>
    public class TachoOverlay : SingleChannelOverlay, ITachoOverlay
    {
        private IUnitsDatabaseService m_unitsDatabaseService;

        /// <summary>
        /// Initialises a new instance of the <see cref="TachoOverlay" /> class.
        /// </summary>
        /// <param name="unitsDatabaseService">An instance of an <see cref="IUnitsDatabaseService"/>.</param>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        public TachoOverlay(IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(ChannelTags.EngineSpeed.Value, overlaysUnitSchemeProvider, OverlayTags.Tachometer, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();
        }

        /// <summary>
        /// Gets the RPM of the vehicle.
        /// </summary>
        public double Rpm { get; private set; }

        /// <summary>
        /// Gets the <see cref="UnitTag" /> representing the supported unit for the
        /// base <see cref="IOverlay.Tag" />.
        /// </summary>
        public UnitTag Unit => UnitTags.Rpm;

        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // Engine speed is converted from the SI angular velocity unit to RPM; a missing value
            // gives NaN.
            var newValue = value is null ? double.NaN : m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AngularVelocitySI, Unit);
            // NaN never equals NaN, so consecutive missing values always report an update.
            if (newValue != Rpm)
            {
                Rpm = newValue;
                return true;
            }

            return false;
        }
    }
}
