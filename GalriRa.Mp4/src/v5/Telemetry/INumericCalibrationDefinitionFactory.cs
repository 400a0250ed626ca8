/*
 * Declares a factory that builds a typed numeric calibration definition from raw and calibrated
 * data types, a gain, an offset and bounds of the raw value type.
 */
namespace GalriRa.Mp4.v5.Telemetry
{
    using System;

    /// <summary>
    /// Create uses the same constraint on TRawValue as INumericCalibrationDefinition{TRawValue}, so
    /// every type it accepts fits the returned interface.
    /// </summary>
    public interface INumericCalibrationDefinitionFactory
    {
        /// <initdoc cref="INumericCalibrationDefinition{TRawValue}.Minimum"/>
        /// <initdoc cref="INumericCalibrationDefinition{TRawValue}.Maximum"/>
        INumericCalibrationDefinition<TRawValue> Create<TRawValue>(NumericDataType rawDataType, NumericDataType  calibratedDataType, double gain, double offset, TRawValue minimum, TRawValue maximum)
            where TRawValue : struct, IEquatable<TRawValue>, IComparable<TRawValue>, IConvertible;
    }
}
