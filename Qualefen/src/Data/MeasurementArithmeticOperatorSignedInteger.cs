///-------------------------------------------------------------------------------------------------
// file:	Source\Qualefen.Data\MeasurementArithmeticOperatorSignedInteger.cs
//
// summary:	Measurement arithmetic operator signed integer class
///-------------------------------------------------------------------------------------------------
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>   A measurement arithmetic operator signed integer. </summary>
    ///
    /// <seealso cref="T:IMeasurementArithmeticOperator{int}"/>
    /// <seealso cref="T:System.Collections.Generic.IComparer{int}"/>

    public class MeasurementArithmeticOperatorSignedInteger : IMeasurementArithmeticOperator<int>,  IComparer<int>
    {
        /// <summary>   Compares. </summary>
        ///
        /// <param name="x">    The x value. </param>
        /// <param name="y">    The y value. </param>
        ///
        /// <returns>   An int. </returns>

        public int Compare(int x, int y)
        {
            // Plain CompareTo gives the ordering; the arithmetic methods below do not use it.
            return x.CompareTo(y);
        }
        /// <summary>   Adds the two measurement values together. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public int? Add(int? op0, int? op1)
        {
            try
            {
                // A null operand lifts the sum to null without throwing. Only the checked context
                // turns wraparound into an OverflowException, which becomes null.
                return checked(op0 + op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Subtraction of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public int? Sub(int? op0, int? op1)
        {
            try
            {
                // A null operand gives null. A checked result below int.MinValue or above
                // int.MaxValue becomes null.
                return checked(op0 - op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Multiplication of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public int? Mul(int? op0, int? op1)
        {
            try
            {
                // A null operand gives null. Without checked, for example 65536 * 65536 would wrap
                // silently to 0 instead of giving null.
                return checked(op0 * op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Multiply and add. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        /// <param name="opA">  OP 2. </param>
        ///
        /// <returns>   The computed result. </returns>
        public int? MulAndAdd(int? op0, int? op1, int? opA)
        {
            try
            {

                // Both steps are checked. An overflow in the product gives null even if adding opA
                // would bring the value back into range.
                return checked((op0 * op1) + opA);
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Division of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public int? Div(int? op0, int? op1)
        {
            try
            {
                // Integer division truncates toward zero, so -7 / 2 gives -3. Both a zero divisor
                // and int.MinValue / -1 throw here, and both give null.
                return op0 / op1;
            }
            catch (DivideByZeroException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Returns the remainder after division. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public int? Rem(int? op0, int? op1)
        {
            try
            {
                // The remainder takes the sign of op0, so -7 % 2 gives -1. A zero divisor gives
                // null, and int.MinValue % -1 throws OverflowException, which also gives null.
                return op0 % op1;
            }
            catch (DivideByZeroException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Division and Remainder. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public (int? result, int? remainder) DivRem(int? op0, int? op1)
        {
            // Both halves fail together, since a zero divisor makes each of them null.
            return (Div(op0, op1), Rem(op0, op1));
        }
        /// <summary>   Square root of. </summary>
        ///
        /// <param name="op">   The operation. </param>
        ///
        /// <returns>   Root square of a signed value. </returns>
        public int? Sqrt(int? op)
        {
            if (op == null)
            {
                return null;
            }

            // The null check above means the fallback 0 is never used here.
            var dop = (op) ?? (0);
            try
            {
                // The cast truncates, so Sqrt(10) gives 3. A negative input gives NaN, and in a
                // checked context the cast of NaN throws, so it becomes null.
                return checked((int)System.Math.Sqrt(dop));
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Raise to an unsigned integer power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>

        public int? Pow(int? op, uint power)
        {
            if (op == null)
            {
                return null;
            }

            try
            {
                // Any base to the power 0 gives 1, including 0.
                int ret = 1;
                checked
                {
                    var baseValue = op ?? 0;
                    // Square-and-multiply reads the exponent bits from low to high. For 3^5
                    // (binary 101), ret becomes 3, then 3 * 81 = 243.
                    while (power > 0)
                    {
                        if ((power & 1) != 0)
                        {
                            ret *= baseValue;
                        }
                        power = power >> 1;
                        // Stopping after the last bit skips one more squaring, which could
                        // overflow even though its result is never used.
                        if (power == 0)
                        {
                            break;
                        }
                        baseValue *= baseValue;
                    }
                }
                return ret;
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Raise to a floating point power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>

        public int? Pow(int? op, float power)
        {
            if (op == null)
            {
                return null;
            }

            var dop = (op) ?? (0);

            try
            {
                // The double result is truncated toward zero, so 2^-1 (0.5) gives 0. NaN or
                // infinity, as from 0^-1, make the checked cast throw, which gives null.
                return checked((int)System.Math.Pow(dop, power));
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        /// <summary>   Raise to a power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>

        public int? Pow(int? op, int? power)
        {
            if (op == null || power == null)
            {
                return null;
            }

            var dop = op ?? 0;
            var dpower = power ?? 0;

            try
            {
                // This uses the same truncation and null-on-NaN or infinity rule as the float
                // overload. A negative power gives 0 for bases whose absolute value is above 1.
                return checked((int)System.Math.Pow(dop, dpower));
            }
            catch (OverflowException)
            {
                return null;
            }
        }

    }
}
