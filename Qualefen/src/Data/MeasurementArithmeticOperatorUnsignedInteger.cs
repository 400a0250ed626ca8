/*
 * Gives nullable uint measurement values checked arithmetic, with out-of-range results and
 * division by zero mapped to null rather than thrown. Lifted nullable operators let a null operand
 * pass straight through as null. Compare orders plain values, the integer-exponent Pow multiplies
 * exactly by repeated squaring, and the float and nullable-exponent Pow overloads convert a
 * Math.Pow double back with a checked cast.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    public class MeasurementArithmeticOperatorUnsignedInteger : IMeasurementArithmeticOperator<uint>, IComparer<uint>
    {
        public int Compare(uint x, uint y)
        {
            return x.CompareTo(y);
        }

        public uint? Add(uint? op0, uint? op1)
        {
            // The addition happens in uint inside checked, so an overflowing sum such as
            // 4000000000 + 400000000 throws and becomes null.
            try { return checked(op0 + op1); }
            catch (OverflowException) { return null; }
        }

        public uint? Sub(uint? op0, uint? op1)
        {
            try { return checked(op0 - op1); }
            catch (OverflowException) { return null; }
        }

        public uint? Mul(uint? op0, uint? op1)
        {
            try { return checked(op0 * op1); }
            catch (OverflowException) { return null; }
        }

        public uint? MulAndAdd(uint? op0, uint? op1, uint? opA)
        {
            try { return checked((op0 * op1) + opA); }
            catch (OverflowException) { return null; }
        }

        public uint? Div(uint? op0, uint? op1)
        {
            // An unsigned quotient always fits, so no checked context is needed; only a zero
            // divisor throws, and it becomes null.
            try { return op0 / op1; }
            catch (DivideByZeroException) { return null; }
        }

        public uint? Rem(uint? op0, uint? op1)
        {
            try { return op0 % op1; }
            catch (DivideByZeroException) { return null; }
        }

        public (uint?, uint?) DivRem(uint? op0, uint? op1)
        {
            var q = Div(op0, op1);
            var r = (q != null) ? Rem(op0, op1) : null;
            return (q, r);
        }

        public uint? Sqrt(uint? op)
        {
            if (op is uint baseValue)
                return (uint)System.Math.Sqrt(baseValue);
            return null;
        }

        public uint? Pow(uint? op, uint power)
        {
            if (op is uint baseValue)
            {
                try
                {
                    var result = 1u;
                    while (true)
                    {
                        if ((power & 1) != 0)
                        {
                            result = checked(result * baseValue);
                        }

                        power >>= 1;
                        if (power == 0)
                        {
                            break;
                        }

                        // While exponent bits remain, the final result needs at least this square,
                        // so an overflow here only rejects a power that would overflow anyway.
                        baseValue = checked(baseValue * baseValue);
                    }

                    return result;
                }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public uint? Pow(uint? op, float power)
        {
            if (op is uint baseValue)
            {
                var d = System.Math.Pow(baseValue, power);
                // The checked cast truncates fractions and maps NaN, infinity or values above
                // uint.MaxValue to null, e.g. 2^0.5 gives 1 and 0^-1 gives null.
                try { return checked((uint)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public uint? Pow(uint? op, uint? power)
        {
            if (op is uint baseValue && power is uint pow)
            {
                var d = System.Math.Pow(baseValue, pow);
                try { return checked((uint)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }
    }
}
