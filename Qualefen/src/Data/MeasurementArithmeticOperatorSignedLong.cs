///-------------------------------------------------------------------------------------------------
// file:	Source\Qualefen.Data\MeasurementArithmeticOperatorSignedLong.cs
//
// summary:	Measurement arithmetic operator signed long class
///-------------------------------------------------------------------------------------------------
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>   A measurement arithmetic operator signed long. </summary>
    ///
    /// <seealso cref="T:IMeasurementArithmeticOperator{long}"/>
    /// <seealso cref="T:System.Collections.Generic.IComparer{long}"/>

    public class MeasurementArithmeticOperatorSignedLong : IMeasurementArithmeticOperator<long>, IComparer<long>
    {
        /// <summary>   Compare measurement values. </summary>
        ///
        /// <param name="x">    The x value. </param>
        /// <param name="y">    The y value. </param>
        ///
        /// <returns>   An int. </returns>

        public int Compare(long x, long y)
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
        public long? Add(long? op0, long? op1)
        {
            try
            {
                // A null operand lifts the sum to null. Only the checked context turns wraparound
                // past the long range into an OverflowException, which becomes null.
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
        public long? Sub(long? op0, long? op1)
        {
            try
            {
                // A null operand gives null. A checked result outside the long range becomes null.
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
        public long? Mul(long? op0, long? op1)
        {
            try
            {
                // A null operand gives null. Without checked, for example 2^32 * 2^32 would wrap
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
        public long? MulAndAdd(long? op0, long? op1, long? opA)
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
        public long? Div(long? op0, long? op1)
        {
            try
            {
                // Division truncates toward zero. A zero divisor and long.MinValue / -1 both throw
                // here, and both give null.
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

        public long? Rem(long? op0, long? op1)
        {
            try
            {
                // The remainder takes the sign of op0. A zero divisor gives null, and
                // long.MinValue % -1 throws OverflowException, which also gives null.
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

        public (long? result, long? remainder) DivRem(long? op0, long? op1)
        {
            // Both halves fail together, since a zero divisor makes each of them null.
            return (Div(op0, op1), Rem(op0, op1));
        }
        /// <summary>   Square root of. </summary>
        ///
        /// <param name="op">   The operation. </param>
        ///
        /// <returns>   The computed result. </returns>
        public long? Sqrt(long? op)
        {
            if (op == null)
            {
                return null;
            }

            var dop = (op) ?? (0);
            try
            {
                // System.Math.Sqrt works in double, and the cast truncates. A negative input gives NaN,
                // which makes the checked cast throw, so it becomes null.
                return checked((long)System.Math.Sqrt(dop));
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

        public long? Pow(long? op, uint power)
        {
            if (op == null)
            {
                return null;
            }

            try
            {
                long ret = 1;
                checked
                {
                    var baseValue = op ?? 0;
                    // Square-and-multiply. For 2^10 (binary 1010), ret picks up 2^2 and 2^8,
                    // giving 1024.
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

        public long? Pow(long? op, float power)
        {
            if (op == null)
            {
                return null;
            }

            var dop = (op) ?? (0);

            try
            {
                // The double result is truncated toward zero. NaN or infinity make the checked
                // cast throw, which gives null. A double cannot hold every long exactly, so large
                // results may not be exact.
                return checked((long)System.Math.Pow(dop, power));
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
        public long? Pow(long? op, long? power)
        {
            if (op == null || power == null)
            {
                return null;
            }

            var dop = op ?? 0;
            var dpower = power ?? 0;

            try
            {
                // The long operands are widened to double before the power is taken, so the
                // truncation and null-on-NaN or infinity rules match the float overload.
                return checked((long)System.Math.Pow(dop, dpower));
            }
            catch (OverflowException)
            {
                return null;
            }
        }
    }
}
