/*
 * Declares arithmetic over nullable struct values, so measurement code can combine numbers of any
 * supported type through one interface. Every operand and result is nullable, and the interface
 * also serves as an IComparer for ordering values.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    public interface IMeasurementArithmeticOperator<TValue> : IComparer<TValue> where TValue : struct, IEquatable<TValue>
    {
        TValue? Add(TValue? op0, TValue? op1);

        TValue? Sub(TValue? op0, TValue? op1);

        TValue? Mul(TValue? op0, TValue? op1);

        TValue? MulAndAdd(TValue? op0, TValue? op1, TValue? opA);

        TValue? Div(TValue? op0, TValue? op1);

        TValue? Rem(TValue? op0, TValue? op1);

        (TValue? result, TValue? remainder) DivRem(TValue? op0, TValue? op1);

        TValue? Sqrt(TValue? op);

        /// <summary>
        /// The three Pow overloads take the exponent as a uint, a float or the value type itself.
        /// </summary>
        TValue? Pow(TValue? op, uint power);

        TValue? Pow(TValue? op, float power);

        TValue? Pow(TValue? op, TValue? power);
    }
}
