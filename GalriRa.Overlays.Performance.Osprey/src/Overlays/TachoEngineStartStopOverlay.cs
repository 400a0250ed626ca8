/*
 * Tracks engine speed in RPM and whether engine start-stop is active, from two channels that
 * arrive through OnNewChannelValue one channel tag at a time. Connect sets MaximumRpm from the
 * outing's engine type, and each channel update reports a change only when the stored value
 * differs. Until Connect runs, MaximumRpm holds the 9000 default.
 */
#nullable enable

using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class TachoEngineStartStopOverlay : MultiChannelOverlay, ITachoEngineStartStopOverlay
    {
        #region Constants

        /// <summary>
        /// The Maximum RPM for LT2 engineType.
        /// </summary>
        private const int s_maxRpmLt2 = 7000;
        /// <summary>
        /// The Maximum RPM for LT6 engineType
        /// </summary>
        private const int s_maxRpmLt6Lt7 = 9000;
        /// <summary>
        /// The default maximum RPM value.
        /// </summary>
        private const int s_defaultMaxRpm = 9000;

        /// <summary>
        /// Matched as case-sensitive substrings of the engine type in the order LT2, LT6, LT7, so a
        /// value containing both LT2 and LT6 gets the LT2 limit.
        /// </summary>
        private const string s_engineTypeLT2 = "LT2"; 
        private const string s_engineTypeLT6 = "LT6";
        private const string s_engineTypeLT7 = "LT7";

        #endregion Constants 

        #region Fields

        /// <summary>
        /// The <see cref="IUnitsDatabaseService"/> used for unit conversions.
        /// </summary>
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        private readonly ILogger m_logger;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TachoEngineStartStopOverlay"/> class.
        /// </summary>
        /// <param name="unitsDatabaseService">The <see cref="IUnitsDatabaseService"/> object used for unit conversions.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="logger"/> is <see langword="null"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="unitsDatabaseService"/> is <see langword="null"/>.</para>
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="overlaysUnitSchemeProvider"/> is <see langword="null"/>.</exception>
        public TachoEngineStartStopOverlay(ILogger logger,IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base([ChannelTags.EngineSpeed.Value, ChannelTags.EngineStartStopState.Value], overlaysUnitSchemeProvider, OverlayTags.TachoEngineStartStop, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        }

        /// <inheritdoc/>
        public override void Connect([ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            // The engine type lookup below reads Context, which it does only after base.Connect
            // has run.
            base.Connect(providerRepository);

            if (OutingPropertiesHelper.TryGetOutingProperty(Context,"com.qualefen.outingproperty.vehicle.enginetype",out IOutingProperty outingProperty)
                && outingProperty.BoxedValue is string engineType)
            {
                if (engineType.Contains(s_engineTypeLT2, StringComparison.InvariantCulture))
                    MaximumRpm = s_maxRpmLt2;
                else if(engineType.Contains(s_engineTypeLT6, StringComparison.InvariantCulture))
                    MaximumRpm = s_maxRpmLt6Lt7;
                else if(engineType.Contains(s_engineTypeLT7, StringComparison.InvariantCulture))
                    MaximumRpm = s_maxRpmLt6Lt7;
                else
                {
                    // An unknown type and a missing or non-string property both fall back to 9000
                    // RPM with a warning, so MaximumRpm always has a value after Connect.
                    MaximumRpm = s_defaultMaxRpm;
                    m_logger.Log(LogSeverity.Warning, $"Unknown engine type: {engineType}. Defaulting to {s_defaultMaxRpm} RPM.");
                }
            }
            else
            {
                m_logger.Log(LogSeverity.Warning, $"Failed to retrieve EngineType OutingProperty. Defaulted to {s_defaultMaxRpm}.");
                MaximumRpm = s_defaultMaxRpm;
            }
        }

        #endregion Construction

        #region Properties

        /// <inheritdoc/>
        public double Rpm { get; private set; }

        /// <inheritdoc/>
        public UnitTag Unit => UnitTags.Rpm;

        /// <inheritdoc/>
        public bool EngineStartStopActive { get; private set; }

        /// <inheritdoc/>
        public int MaximumRpm { get; private set; } = s_defaultMaxRpm;

        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        protected override bool OnNewChannelValue(string channelTag, OverlayValue? value, bool isDatum)
        {
            if (channelTag == ChannelTags.EngineSpeed.Value)
            {
                // Engine speed arrives in the SI angular velocity unit and is converted to RPM;
                // with a standard conversion, 100 rad/s is about 954.9 RPM. A null value becomes
                // NaN, and because NaN never equals anything, each null sample reports a change
                // even when Rpm is already NaN.
                double newRpm = value != null ? m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AngularVelocitySI, Unit) : double.NaN;

                if (newRpm != Rpm)
                {
                    Rpm = newRpm;

                    return true;
                }
            }
            else if (channelTag == ChannelTags.EngineStartStopState.Value)
            {
                // A null state becomes NaN, which matches none of the three reasons, so the flag
                // turns false.
                double unboxed = value.HasValue ? value.GetValueOrDefault().Value : double.NaN;
                // Only these three reason values count as start-stop active; any other value,
                // including an unknown one, makes the flag false.
                bool newEngineStartStopActive = unboxed == (double)RPMDisableReason.Enabled ||
                                                unboxed == (double)RPMDisableReason.IGNITIONOFFTHROTTLEONENGINERUNNING ||
                                                unboxed == (double)RPMDisableReason.OutBeforeStartSequenceComplete;
                // Reports a change only when the flag flips.
                if (newEngineStartStopActive != EngineStartStopActive)
                {
                    EngineStartStopActive = newEngineStartStopActive;

                    return true;
                }
            }

            // Reached when a value did not change or when the channel tag is neither of the two.
            return false;
        }

        #endregion Methods
    }
}
