/*
 * Builds bit-field calibration definitions. All validation happens in the
 * BitFieldCalibrationDefinition constructor, so this factory throws
 * TelemetryDataDefinitionException or ArgumentNullException exactly as that constructor does.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitFieldCalibrationDefinitionFactory : IBitFieldCalibrationDefinitionFactory
    {
        public IBitFieldCalibrationDefinition<TCalibratedValue> Create<TCalibratedValue>(NumericDataType rawDataType,
                                                                                         NumericDataType calibratedDataType,
                                                                                         IReadOnlyList<IBitField<TCalibratedValue>> bitFields) where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
        {
            return new BitFieldCalibrationDefinition<TCalibratedValue>(rawDataType, calibratedDataType, bitFields);
        }
    }
}
