namespace GalriRa.Mp4.v5.Telemetry
{
    using System;

    /// <summary>
    /// Applies to numeric channel values
    /// </summary>
    public interface INumericCalibrationDefinition : ICalibrationDefinition
    {
        /// <summary>
        /// Gets the gain.  Multiply by raw value to get calibrated value.
        /// </summary>
        double Gain { get; }

        /// <summary>
        /// Gets the offset.  Add to raw value to get calibrated value.
        /// </summary>
        double Offset { get; }

        /// <summary>
        /// Minimum and Maximum are exposed as IConvertible so callers can read them without knowing
        /// the raw value type.
        /// </summary>
        IConvertible Minimum { get; }

        /// <summary>
        /// Typed access to the same bounds is on the generic interface, which hides these with
        /// TRawValue.
        /// </summary>
        IConvertible Maximum { get; }
    }
}
