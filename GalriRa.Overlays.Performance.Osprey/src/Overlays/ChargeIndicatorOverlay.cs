using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class ChargeIndicatorOverlay : SingleChannelOverlay, IChargeIndicatorOverlay
    {
        private static readonly Version s_bitfieldVersion = new Version(2, 4, 00, 31);
        private const double s_drivePerformanceModeChargePlus = 22.0;
        private bool m_useBitmapField;

        public ChargeIndicatorOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider, bool readDatum)
            : base(ChannelTags.DrivePerformanceMode.Value, overlaysUnitSchemeProvider, OverlayTags.ChargeIndicator, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        public bool ChargePlusActive { get; private set; }

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            if (!value.HasValue)
            {
                // A missing sample leaves the previous state as it is rather than clearing it.
                return false;
            }

            var chargePlusActive = false;
            var driveMode = value.Value.Value;

            if (m_useBitmapField)
            {
                chargePlusActive = DriveModeHelper.Parse(driveMode).HasFlag(DriveMode.Chargeplus);
            }
            else
            {
                chargePlusActive = driveMode == s_drivePerformanceModeChargePlus;
            }

            if (chargePlusActive == ChargePlusActive)
            {
                return false;
            }

            ChargePlusActive = chargePlusActive;

            return true;
        }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);
            m_useBitmapField = true;

            if (OutingPropertiesHelper.TryGetOutingProperty<Version>(Context, "com.qualefen.outingproperty.source.mmp.version", out var sourceMMPVersion))
            {
                m_useBitmapField = sourceMMPVersion.Value >= s_bitfieldVersion;
            }
        }
    }
}
