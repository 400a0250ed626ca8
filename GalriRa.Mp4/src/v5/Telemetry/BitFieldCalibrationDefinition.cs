/*
 * Calibration for a channel whose calibrated value is split into bit fields; it records the raw
 * and calibrated types through the base class and keeps the list of fields. The constructor
 * requires an unsigned calibrated type, unique field tags, and masks that share no bits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitFieldCalibrationDefinition<TCalibratedValue> : CalibrationDefinition,
        IBitFieldCalibrationDefinition<TCalibratedValue>
        where TCalibratedValue: struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
    {
        public BitFieldCalibrationDefinition(NumericDataType rawDataType,
                                             NumericDataType calibratedDataType,
                                             IReadOnlyList<IBitField<TCalibratedValue>> bitFields)
            : base(CalibrationDefinitionType.BitField, rawDataType, calibratedDataType)
        {
            BitFields = bitFields ?? throw new ArgumentNullException(nameof(bitFields));
            if (!calibratedDataType.IsUnsignedInteger())
            {
                throw new TelemetryDataDefinitionException("calibratedDataType must be unsigned.");
            }

            var s = new HashSet<string>();
            // wholeMask collects the bits claimed so far: masks 0x03 then 0x0C pass and leave
            // 0x0F, and a following 0x06 is rejected because 0x0F & 0x06 is 0x06. An empty list
            // passes all checks.
            ulong wholeMask = default;
            foreach (var bitField in bitFields)
            {
                if (!s.Add(bitField.PartialTag))
                {
                    throw new TelemetryDataDefinitionException($"bitFields has multiple elements with tag {bitField.PartialTag}.");
                }

                var bitFieldMask = bitField.Mask.ToUInt64(CultureInfo.InvariantCulture);
                if ((wholeMask & bitFieldMask) != 0)
                {
                    throw new TelemetryDataDefinitionException($"{bitField.PartialTag}'s mask overlaps with others.");
                }

                wholeMask |= bitFieldMask;
            }
        }

        #region IBitFieldCalibrationDefinition<TCalibratedValue> Members

        IReadOnlyList<IBitField> IBitFieldCalibrationDefinition.BitFields => BitFields;
        public IReadOnlyList<IBitField<TCalibratedValue>> BitFields { get; }

        #endregion
    }
}
