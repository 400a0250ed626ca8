///-------------------------------------------------------------------------------------------------
// file:	Source\Qualefen.Data\MeasurementArithmeticOperatorSingle.cs
//
// summary:	Measurement arithmetic operator single class
///-------------------------------------------------------------------------------------------------
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>   A measurement arithmetic operator single. </summary>
    ///
    /// <seealso cref="T:IMeasurementArithmeticOperator{float}"/>
    /// <seealso cref="T:System.Collections.Generic.IComparer{float}"/>

    public class MeasurementArithmeticOperatorSingle : IMeasurementArithmeticOperator<float>, IComparer<float>
    {
        /// <summary>   Compare measurement values. </summary>
        ///
        /// <param name="x">    The x value. </param>
        /// <param name="y">    The y value. </param>
        ///
        /// <returns>   An int. </returns>
        public int Compare(float x, float y)
        {
            // CompareTo orders NaN below every other value instead of treating it as unordered.
            return x.CompareTo(y);
        }
        /// <summary>   Adds the two measurement values together. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Add(float? op0, float? op1)
        {
            // A null operand gives null. Of the non-finite results, only NaN becomes null, for
            // example infinity + -infinity.
            return ProcessResult(op0 + op1);
        }
        /// <summary>   Subtraction of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public float? Sub(float? op0, float? op1)
        {
            return ProcessResult(op0 - op1);
        }
        /// <summary>   Multiplication of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Mul(float? op0, float? op1)
        {
            return ProcessResult(op0 * op1);
        }
        /// <summary>   Multiply and add. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        /// <param name="opA">  OP 2. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? MulAndAdd(float? op0, float? op1, float? opA)
        {
            // This is two rounded float operations, not a fused multiply-add.
            return ProcessResult((op0 * op1) + opA);
        }
        /// <summary>   Division of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Div(float? op0, float? op1)
        {
            // Division by zero gives positive or negative infinity, which passes through
            // unchanged. Only 0/0 gives NaN and so null.
            return ProcessResult(op0 / op1);
        }
        /// <summary>   Returns the remainder after division. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public float? Rem(float? op0, float? op1)
        {
            // A zero divisor gives NaN and so null. The remainder takes the sign of op0.
            return ProcessResult(op0 % op1);
        }
        /// <summary>   Division and Remainder. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public (float? result, float? remainder) DivRem(float? op0, float? op1)
        {
            // With a zero divisor and a nonzero op0, the quotient is infinity while the remainder
            // is null.
            return (Div(op0, op1), Rem(op0, op1));
        }

        /// <summary>   Square root of. </summary>
        ///
        /// <param name="op">   The operation. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Sqrt(float? op)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0f);

            // A negative input gives NaN and so null.
            return ProcessResult((float)System.Math.Sqrt(opValue));
        }

        /// <summary>   Raise to an unsigned integer power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Pow(float? op, uint power)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0f);
            // Any base to the power 0 gives 1, even NaN, because ret is never multiplied.
            float ret = 1;
            var baseValue = opValue;
            while (power > 0)
            {
                if ((power & 1) != 0)
                {
                    ret *= baseValue;
                }

                power >>= 1;
                // Stopping after the last bit skips a squaring whose result would be unused.
                if (power == 0)
                {
                    break;
                }
                baseValue *= baseValue;
            }

            // An overflow gives infinity, which is returned as is. Only NaN, for example from a
            // NaN base, gives null.
            return ProcessResult(ret);
        }
        /// <summary>   Raise to a floating-point power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Pow(float? op, float power)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0f);

            // System.Math.Pow works in double and the result is narrowed to float, so results beyond the
            // float range become infinity. A negative base with a non-integer power gives NaN and
            // so null.
            return ProcessResult((float)System.Math.Pow(opValue, power));
        }
        /// <summary>   Raise to a power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public float? Pow(float? op, float? power)
        {
            if (op == null || power == null)
            {
                return null;
            }

            var dop = op ?? 0.0f;
            var dpower = power ?? 0.0f;

            return ProcessResult((float)System.Math.Pow(dop, dpower));
        }
        /// <summary>   Process the result. </summary>
        ///
        /// <param name="result">   The result. </param>
        ///
        /// <returns>   A float?. </returns>

        private static float? ProcessResult(float? result)
        {
            // A null input from a lifted operator and a NaN both give null.
            return !result.HasValue || float.IsNaN(result.Value) ? null : result;
        }
        /// <summary>   Process the result. </summary>
        ///
        /// <param name="result">   The result. </param>
        ///
        /// <returns>   A float?. </returns>

        private static float? ProcessResult(float result)
        {
            // Infinity is not filtered; only NaN is.
            return float.IsNaN(result) ? (float?)null : result;
        }
    }
}
