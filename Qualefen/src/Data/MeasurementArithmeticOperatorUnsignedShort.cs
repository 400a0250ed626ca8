/*
 * Provides nullable ushort arithmetic for measurements in which overflow, underflow and division
 * by zero yield null instead of an exception. Operands are widened to int by the language, so each
 * checked operation detects a bad result when it is cast back to ushort. Null inputs propagate as
 * null. DivRem calls Div and then Rem. The Pow overloads split between exact square-and-multiply
 * for a uint exponent and Math.Pow with a checked conversion for float or nullable ushort
 * exponents.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    public class MeasurementArithmeticOperatorUnsignedShort : IMeasurementArithmeticOperator<ushort>, IComparer<ushort>
    {
        public int Compare(ushort x, ushort y)
        {
            return x.CompareTo(y);
        }

        public ushort? Add(ushort? op0, ushort? op1)
        {
            // Only the cast back to ushort can fail here: 60000 + 10000 = 70000 exceeds 65535 and
            // returns null.
            try { return checked((ushort?)(op0 + op1)); }
            catch (OverflowException) { return null; }
        }

        public ushort? Sub(ushort? op0, ushort? op1)
        {
            // Any negative difference, e.g. 1 - 2, fails the checked cast and gives null.
            try { return checked((ushort?)(op0 - op1)); }
            catch (OverflowException) { return null; }
        }

        public ushort? Mul(ushort? op0, ushort? op1)
        {
            try { return checked((ushort?)(op0 * op1)); }
            catch (OverflowException) { return null; }
        }

        public ushort? MulAndAdd(ushort? op0, ushort? op1, ushort? opA)
        {
            // Product and sum are computed in int inside checked, so an overflow there or in the
            // cast back ends as null, e.g. 300 * 300 + 0 = 90000.
            try { return checked((ushort?)((op0 * op1) + opA)); }
            catch (OverflowException) { return null; }
        }

        public ushort? Div(ushort? op0, ushort? op1)
        {
            try { return (ushort?)(op0 / op1); }
            catch (DivideByZeroException) { return null; }
        }

        public ushort? Rem(ushort? op0, ushort? op1)
        {
            try { return (ushort?)(op0 % op1); }
            catch (DivideByZeroException) { return null; }
        }

        public (ushort?, ushort?) DivRem(ushort? op0, ushort? op1)
        {
            var q = Div(op0, op1);
            var r = (q != null) ? Rem(op0, op1) : null;
            return (q, r);
        }

        public ushort? Sqrt(ushort? op)
        {
            if (op is ushort baseValue)
                return (ushort)System.Math.Sqrt(baseValue);
            return null;
        }

        public ushort? Pow(ushort? op, uint power)
        {
            if (op is ushort baseValue)
            {
                try
                {
                    var result = (ushort)1;
                    while (true)
                    {
                        if ((power & 1) != 0)
                        {
                            result = checked((ushort)(result * baseValue));
                        }

                        power >>= 1;
                        if (power == 0)
                        {
                            break;
                        }

                        // Squaring happens only while higher exponent bits remain, so 256^1
                        // returns 256 instead of failing on 65536.
                        baseValue = checked((ushort)(baseValue * baseValue));
                    }

                    return result;
                }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public ushort? Pow(ushort? op, float power)
        {
            if (op is ushort baseValue)
            {
                var d = System.Math.Pow(baseValue, power);
                try { return checked((ushort)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public ushort? Pow(ushort? op, ushort? power)
        {
            // Both operand and exponent must be non-null; 2^16 = 65536 exceeds ushort and gives
            // null, while exponent 0 gives 1.
            if (op is ushort baseValue && power is ushort pow)
            {
                var d = System.Math.Pow(baseValue, pow);
                try { return checked((ushort)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }
    }
}
