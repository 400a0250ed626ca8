using System;

namespace Qualefen.Data
{
    /// <summary>
    ///     Converter function to convert one type of measurement value from another.
    /// </summary>
    public delegate TOutputValue? MeasurementConversionOperator<TValue, TOutputValue>(TValue? op)
        where TValue : struct, IEquatable<TValue>
        where TOutputValue : struct, IEquatable<TOutputValue>;
}
