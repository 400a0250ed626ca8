/*
 * Properties of one telemetry channel: id, non-blank tag, quantity id and a required calibration.
 * GetQuantityTag resolves the quantity id through the Quantities table of the given definition, so
 * the stored id only has meaning against that table.
 */
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class ChannelProperties : IChannelProperties
    {
        public ChannelProperties(ushort id, string tag, ushort quantityId, ICalibrationDefinition calibration)
        {
            Id = id;
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            QuantityId = quantityId;
            Calibration = calibration.ThrowIfNull(nameof(calibration));
        }

        #region IChannelProperties Members

        public ushort Id { get; }
        public string Tag { get; }
        public ushort QuantityId { get; }
        public ICalibrationDefinition Calibration { get; }

        public QuantityTag GetQuantityTag(ITelemetryDataDefinition parent)
        {
            parent.ThrowIfNull(nameof(parent));

            return parent.Quantities[QuantityId];
        }

        #endregion
    }
}
