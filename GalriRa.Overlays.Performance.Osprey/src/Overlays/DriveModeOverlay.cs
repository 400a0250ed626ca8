/*
 * Exposes the vehicle's drive mode, decoded from the drive performance mode channel. On Connect,
 * the overlay reads the source version from an outing property. That version decides whether the
 * channel value is already a bit field or a 1-based mode number that must be turned into a single
 * flag. OnNewChannelValue then decodes each incoming value that way. It reports a change only when
 * the decoded mode differs from the current DriveMode.
 */
using System;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class DriveModeOverlay : SingleChannelOverlay, IDriveModeOverlay
    {
        private const int s_minChannelValue = 1;
        /// <summary>
        /// Mode numbers outside 1..25 are rejected. Number 25 maps to bit 24, so the shift in
        /// ConvertChannelValueToDriveModes stays within an int.
        /// </summary>
        private const int s_maxChannelValue = 25;

        /// <summary>
        /// Outings whose source version is at or above this one carry the drive mode as a bit
        /// field.
        /// </summary>
        private static readonly Version s_bitfieldVersion = new Version(2, 4, 0, 31);

        /// <summary>
        /// Set on every Connect, so it reflects the outing currently connected. It stays false
        /// until the first Connect.
        /// </summary>
        private bool m_useBitmapField;

        public DriveModeOverlay(IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum)
            : base(ChannelTags.DrivePerformanceMode.Value, overlaysUnitSchemeProvider, OverlayTags.DriveMode, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        public DriveMode DriveMode { get; private set; }

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            if (!value.HasValue)
            {
                // A missing value leaves DriveMode unchanged and reports no update.
                return false;
            }

            DriveMode driveMode;
            var channelValue = value.Value.Value;
            if (m_useBitmapField)
            {
                driveMode = DriveModeHelper.Parse(channelValue);
            }
            else
            {
                driveMode = ConvertChannelValueToDriveModes(channelValue);
            }

            if (driveMode != DriveMode)
            {
                DriveMode = driveMode;
                // Returning true reports that DriveMode changed. Returning false reports that the
                // new sample decoded to the same mode.
                return true;
            }
            return false;
        }

        private static DriveMode ConvertChannelValueToDriveModes(double channelValue)
        {
            try
            {
                var value = Convert.ToInt32(channelValue);
                if (value < s_minChannelValue || value > s_maxChannelValue)
                {
                    return DriveMode.None;
                }
                // Turns a 1-based mode number into a single flag bit. For example, 3 becomes 1 <<
                // 2 = 4.
                return (DriveMode)(1 << (value - 1));
            }
            catch (OverflowException)
            {
                return DriveMode.None;
            }
        }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);
            // Defaults to the bit field format when the outing has no source version property.
            // Only an older version switches to mode numbers.
            m_useBitmapField = true;
            if (Common.Overlays.OutingPropertiesHelper.TryGetOutingProperty(Context, "com.qualefen.outingproperty.source.mmp.version", out GalriRa.DataAccess.Documents.IOutingProperty<Version> outingPropertySourceMmpVersion))
            {
                m_useBitmapField = outingPropertySourceMmpVersion.Value >= s_bitfieldVersion;
            }
        }
    }
}
