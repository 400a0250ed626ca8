/*
 * Linear calibration for raw values of type TRawValue: it stores gain, offset and raw bounds, and
 * clamps raw values into those bounds. The constructor rejects a NaN, infinite or zero gain and a
 * NaN or infinite offset. It also checks that the bounds are ordered to match the gain's sign.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class NumericCalibrationDefinition<TRawValue> : CalibrationDefinition, INumericCalibrationDefinition<TRawValue> where TRawValue: struct, IEquatable<TRawValue>, IComparable<TRawValue>, IConvertible
    {
        public NumericCalibrationDefinition(NumericDataType rawDataType,
                                            NumericDataType calibratedDataType,
                                            double gain,
                                            double offset,
                                            TRawValue minimum,
                                            TRawValue maximum)
            : base(CalibrationDefinitionType.Numeric, rawDataType, calibratedDataType)
        {
            if (double.IsNaN(gain) || double.IsInfinity(gain) || gain == 0.0d)
            {
                throw new TelemetryDataDefinitionException("gain must be a non-zero number.");
            }

            if (double.IsNaN(offset) || double.IsInfinity(offset))
            {
                throw new TelemetryDataDefinitionException("offset must be a number.");
            }

            // With a positive gain, Minimum may not exceed Maximum; with a negative gain the order
            // flips, so gain -2 with Minimum 100 and Maximum 0 is accepted, while Minimum 0 and
            // Maximum 100 throws. Equal bounds pass either way.
            if (gain > 0.0d ? minimum.CompareTo(maximum) > 0 : minimum.CompareTo(maximum) < 0)
            {
                throw new TelemetryDataDefinitionException("minimum and maximum must be ordered correctly.");
            }

            Minimum = minimum;
            Maximum = maximum;
            Gain = gain;
            Offset = offset;
        }

        #region INumericCalibrationDefinition<TRawValue> Members

        IConvertible INumericCalibrationDefinition.Minimum => Minimum;
        IConvertible INumericCalibrationDefinition.Maximum => Maximum;

        public TRawValue Minimum { get; }
        public TRawValue Maximum { get; }
        public double Gain { get; }
        public double Offset { get; }

        /// <summary>
        /// Clamps against the lower raw bound first, then the upper; with bounds 0 and 100, -5 becomes 0 and 120
        /// becomes 100.
        /// </summary>
        public TRawValue Constrain(TRawValue value)
        {
            // When gain is negative the bounds are reversed, so Maximum is the lower raw bound
            // and Minimum the upper one.
            TRawValue lower = Gain > 0.0d ? Minimum : Maximum;
            TRawValue upper = Gain > 0.0d ? Maximum : Minimum;

            // With gain -2, Minimum 100 and Maximum 0, lower is 0 and upper is 100, so an input of
            // 150 returns 100.
            if (value.CompareTo(lower) < 0)
            {
                return lower;
            }

            if (value.CompareTo(upper) > 0)
            {
                return upper;
            }

            return value;
        }

        #endregion
    }
}
