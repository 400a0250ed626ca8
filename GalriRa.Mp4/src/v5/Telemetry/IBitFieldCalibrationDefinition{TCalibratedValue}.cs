/*
 * Typed calibration definition whose BitFields property hides the inherited untyped list with
 * IBitField<TCalibratedValue> elements, so implementers must supply both.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldCalibrationDefinition<TCalibratedValue> : IBitFieldCalibrationDefinition
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
{
    IReadOnlyList<IBitField<TCalibratedValue>> BitFields { get; }
}
