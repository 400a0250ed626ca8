namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Numeric calibration definition
    /// </summary>
    public interface INumericCalibrationDefinition<TRawValue> : INumericCalibrationDefinition
        where TRawValue : struct, IEquatable<TRawValue>, IComparable<TRawValue>, IConvertible
    {
        /// <summary>
        /// The minimum calibrated value.
        /// </summary>
        TRawValue Minimum { get; }

        /// <summary>
        /// The maximum calibrated value
        /// </summary>
        TRawValue Maximum { get; }

        /// <summary>
        /// Constrains a value to the Minimum and Maximum of this calibration.
        /// </summary>
        TRawValue Constrain(TRawValue value);
    }
}
