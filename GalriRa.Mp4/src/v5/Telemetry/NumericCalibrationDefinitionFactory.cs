/*
 * Creates numeric calibration definitions. The gain, offset and bound checks run in the
 * NumericCalibrationDefinition constructor, which throws TelemetryDataDefinitionException when any
 * of them fails.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class NumericCalibrationDefinitionFactory : INumericCalibrationDefinitionFactory
    {
        #region INumericCalibrationDefinitionFactory Members

        public INumericCalibrationDefinition<TRawValue> Create<TRawValue>(NumericDataType rawDataType, NumericDataType calibratedDataType, double gain, double offset, TRawValue minimum, TRawValue maximum) where TRawValue : struct, IEquatable<TRawValue>, IComparable<TRawValue>, IConvertible
        {
            return new NumericCalibrationDefinition<TRawValue>(rawDataType, calibratedDataType, gain, offset, minimum, maximum);
        }

        #endregion
    }
}
