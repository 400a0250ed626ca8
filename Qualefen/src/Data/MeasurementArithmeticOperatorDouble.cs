///-------------------------------------------------------------------------------------------------
// file:	Source\Qualefen.Data\MeasurementArithmeticOperatorDouble.cs
//
// summary:	Measurement arithmetic operator double class
///-------------------------------------------------------------------------------------------------
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>   A measurement arithmetic operator double. </summary>
    ///
    /// <seealso cref="T:IMeasurementArithmeticOperator{double}"/>
    /// <seealso cref="T:System.Collections.Generic.IComparer{double}"/>

    public class MeasurementArithmeticOperatorDouble : IMeasurementArithmeticOperator<double>, IComparer<double>
    {
        /// <summary>   Compare measurement values. </summary>
        ///
        /// <param name="x">    The x value. </param>
        /// <param name="y">    The y value. </param>
        ///
        /// <returns>   An int. </returns>
        public int Compare(double x, double y)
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
        public double? Add(double? op0, double? op1)
        {
            // A null operand gives null. Only NaN becomes null; infinity is returned as is.
            return ProcessResult(op0 + op1);
        }
        /// <summary>   Subtraction of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public double? Sub(double? op0, double? op1)
        {
            return ProcessResult(op0 - op1);
        }
        /// <summary>   Multiplication of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Mul(double? op0, double? op1)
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
        public double? MulAndAdd(double? op0, double? op1, double? opA)
        {
            // This is two rounded operations, not a fused multiply-add.
            return ProcessResult((op0 * op1) + opA);
        }
        /// <summary>   Division of the two measurement values. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Div(double? op0, double? op1)
        {
            // Division by zero gives positive or negative infinity and passes through. Only 0/0
            // gives NaN and so null.
            return ProcessResult(op0 / op1);
        }
        /// <summary>   Returns the remainder after division. </summary>
        ///
        /// <param name="op0">  OP 0. </param>
        /// <param name="op1">  OP 1. </param>
        ///
        /// <returns>   The computed result. </returns>

        public double? Rem(double? op0, double? op1)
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
        public (double? result, double? remainder) DivRem(double? op0, double? op1)
        {
            return (Div(op0, op1), Rem(op0, op1));
        }
        /// <summary>   Square root of. </summary>
        ///
        /// <param name="op">   The operation. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Sqrt(double? op)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0);

            // A negative input gives NaN and so null.
            return ProcessResult((double)System.Math.Sqrt(opValue));
        }
        /// <summary>   Raise to an unsigned integer power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Pow(double? op, uint power)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0);
            double ret = 1;
            var baseValue = opValue;
            // Square-and-multiply; an overflow gives infinity rather than null.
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

            return ProcessResult(ret);
        }
        /// <summary>   Raise to a floating-point power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Pow(double? op, float power)
        {
            if (op == null)
            {
                return null;
            }

            var opValue = (op) ?? (0.0);

            // The float power is widened to double first. A negative base with a non-integer power
            // gives NaN and so null.
            return ProcessResult((double)System.Math.Pow(opValue, power));
        }
        /// <summary>   Raise to a floating-point power. </summary>
        ///
        /// <param name="op">       The operation. </param>
        /// <param name="power">    The power. </param>
        ///
        /// <returns>   The computed result. </returns>
        public double? Pow(double? op, double? power)
        {
            if (op == null || power == null)
            {
                return null;
            }

            var dop = op ?? 0.0;
            var dpower = power ?? 0.0;

            return ProcessResult((double)System.Math.Pow(dop, dpower));
        }
        /// <summary>   Process the result. </summary>
        ///
        /// <param name="result">   The result. </param>
        ///
        /// <returns>   A double?. </returns>

        private static double? ProcessResult(double? result)
        {
            // A null input from a lifted operator and a NaN both give null.
            return !result.HasValue || double.IsNaN(result.Value) ? null : result;
        }
        /// <summary>   Process the result. </summary>
        ///
        /// <param name="result">   The result. </param>
        ///
        /// <returns>   A double?. </returns>

        private static double? ProcessResult(double result)
        {
            return double.IsNaN(result) ? (double?)null : result;
        }
    }
}
