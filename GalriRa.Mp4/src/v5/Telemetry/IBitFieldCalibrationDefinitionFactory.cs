/*
 * Creates a typed bit-field calibration definition from raw and calibrated numeric types and a
 * list of typed bit fields. TCalibratedValue must be an equatable, comparable, convertible value
 * type.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldCalibrationDefinitionFactory
{
    IBitFieldCalibrationDefinition<TCalibratedValue> Create<TCalibratedValue>(
        NumericDataType rawDataType, 
        NumericDataType calibratedDataType,
        IReadOnlyList<IBitField<TCalibratedValue>> bitFields)
        where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible;
}
