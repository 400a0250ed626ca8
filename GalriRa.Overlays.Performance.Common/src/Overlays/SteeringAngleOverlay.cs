using System;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using Qualefen.Extensions;
using Qualefen.Services;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>This <see cref="IOverlay" /> provides steering angle state in degrees via its <see cref="SteeringAngle"/> property.</remarks>
    public class SteeringAngleOverlay : SingleChannelOverlay, ISteeringAngleOverlay
    {
        private IUnitsDatabaseService m_unitsDatabaseService;

        /// <summary>
        /// Initialises a new instance of the <see cref="SteeringAngleOverlay" /> class.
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
        public SteeringAngleOverlay(IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(ChannelTags.SteeringAngle.Value, overlaysUnitSchemeProvider, OverlayTags.SteeringAngle, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();
        }

        /// <summary>
        /// Gets the <see cref="UnitTag" /> representing the supported unit for the
        /// base <see cref="IOverlay.Tag" />.
        /// </summary>
        public UnitTag Unit => UnitTags.Degree;

        /// <summary>
        /// Gets or sets the steering angle.
        /// </summary>
        public double SteeringAngle { get; set; }

        /// <inheritdoc />
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // The converted angle is negated, so the sign shown is the opposite of the channel's
            // sign; a missing value gives NaN.
            var newValue = value is null ? double.NaN : -m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AngleSI, Unit);
            if (newValue != SteeringAngle)
            {
                SteeringAngle = newValue;
                return true;
            }

            return false;
        }
    }
}
