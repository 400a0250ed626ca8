/*
 * Implements nullable arithmetic on byte measurement values, returning null instead of throwing
 * when a result leaves 0..255 or a divisor is zero, plus a plain byte comparison for the IComparer
 * contract. A null operand gives null from each nullable operation. DivRem builds on Div and Rem;
 * one Pow overload multiplies exactly, and the other two go through Math.Pow.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    public class MeasurementArithmeticOperatorUnsignedByte : IMeasurementArithmeticOperator<byte>, IComparer<byte>
    {
        public int Compare(byte x, byte y)
        {
            return x.CompareTo(y);
        }

        /// <summary>
        /// The bytes are added as int, so only the checked cast back to byte can throw, e.g. 200 +
        /// 100 = 300 exceeds 255 and returns null.
        /// </summary>
        public byte? Add(byte? op0, byte? op1)
        {
            try { return checked((byte?)(op0 + op1)); }
            catch (OverflowException) { return null; }
        }

        public byte? Sub(byte? op0, byte? op1)
        {
            try { return checked((byte?)(op0 - op1)); }
            catch (OverflowException) { return null; }
        }

        public byte? Mul(byte? op0, byte? op1)
        {
            try { return checked((byte?)(op0 * op1)); }
            catch (OverflowException) { return null; }
        }

        public byte? MulAndAdd(byte? op0, byte? op1, byte? opA)
        {
            try { return checked((byte?)((op0 * op1) + opA)); }
            catch (OverflowException) { return null; }
        }

        public byte? Div(byte? op0, byte? op1)
        {
            try { return (byte?)(op0 / op1); }
            catch (DivideByZeroException) { return null; }
        }

        public byte? Rem(byte? op0, byte? op1)
        {
            try { return (byte?)(op0 % op1); }
            catch (DivideByZeroException) { return null; }
        }

        public (byte?, byte?) DivRem(byte? op0, byte? op1)
        {
            var q = Div(op0, op1);
            // Rem runs only when Div succeeded, so a zero or null divisor gives (null, null); for
            // 17 and 5 the pair is (3, 2).
            var r = (q != null) ? Rem(op0, op1) : null;
            return (q, r);
        }

        public byte? Sqrt(byte? op)
        {
            if (op is byte baseValue)
                return (byte)System.Math.Sqrt(baseValue);
            return null;
        }

        public byte? Pow(byte? op, uint power)
        {
            if (op is byte baseValue)
            {
                try
                {
                    var result = (byte)1;
                    // Square-and-multiply over the exponent bits: for 3^5 (binary 101) result
                    // becomes 3, the base squares to 9 then 81, and the top bit gives 3 * 81 =
                    // 243. Exponent 0 leaves result at 1, even for base 0.
                    while (true)
                    {
                        if ((power & 1) != 0)
                        {
                            result = checked((byte)(result * baseValue));
                        }

                        power >>= 1;
                        // Stopping before the next squaring matters, e.g. 16^1 would otherwise
                        // square 16 to 256 and return null for a result that fits.
                        if (power == 0)
                        {
                            break;
                        }

                        baseValue = checked((byte)(baseValue * baseValue));
                    }

                    return result;
                }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public byte? Pow(byte? op, float power)
        {
            if (op is byte baseValue)
            {
                var d = System.Math.Pow(baseValue, power);
                try { return checked((byte)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }

        public byte? Pow(byte? op, byte? power)
        {
            if (op is byte baseValue && power is byte pow)
            {
                var d = System.Math.Pow(baseValue, pow);
                try { return checked((byte)d); }
                catch (OverflowException) { return null; }
            }
            return null;
        }
    }
}
