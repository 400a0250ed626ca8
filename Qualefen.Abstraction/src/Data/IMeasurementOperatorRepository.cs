using System;

namespace Qualefen.Data
{
    /// <summary>
    ///     Exposes a function for finding the correct way to combine the types.
    /// </summary>
    public interface IMeasurementOperatorRepository
    {
        /// <summary>
        ///     Get the signed version of the given integral type.
        /// </summary>
        /// <param name="inputValueType">Input type to widen</param>
        /// <returns>If the given value is signed, returns that type, otherwise returns the converted signed counterpart</returns>
        Type GetSignedType(Type inputValueType);

        /// <summary>
        ///     Get the floating point version of the given type
        /// </summary>
        /// <param name="inputValueType">Input type to convert to floating point</param>
        /// <returns>If the value is floating point, returns that type, otherwise returns the converted floating point counterpart</returns>
        Type GetFloatingPointType(Type inputValueType);

        /// <summary>
        ///     Get the widened version of the given type for arithmetic operations
        /// </summary>
        /// <param name="inputValueType">Input type to widen</param>
        /// <returns>Given value if it is already big enough or floating-point, otherwise the floating point counterpart</returns>
        Type GetWidenedType(Type inputValueType);

        /// <summary>
        ///     Retrieve an operator to convert between the compile-time types
        /// </summary>
        MeasurementConversionOperator<TValue, TOutputValue> GetConverter<TValue, TOutputValue>()
            where TValue : struct, System.IEquatable<TValue>
            where TOutputValue : struct, System.IEquatable<TOutputValue>;

        /// <summary>
        ///     Retrieve an arithmetic operator
        /// </summary>
        IMeasurementArithmeticOperator<TValue> GetArithmeticOperator<TValue>()
            where TValue : struct, System.IEquatable<TValue>;
    }
}
