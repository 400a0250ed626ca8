/*
 * Supplies nullable arithmetic for ulong, sbyte and short, with one class per type, the same set
 * of operations in each, and an ordering through Compare. Every operation takes nullable operands
 * and returns null when an operand is null and when the result can't be represented, so callers
 * test for null instead of catching exceptions. The ulong class applies checked arithmetic
 * directly to its lifted nullable operators. The sbyte and short classes widen operands to int,
 * compute there, and let a checked narrowing cast reject results outside the target range. Square
 * roots and powers with a non-uint exponent go through System.Math in double and are truncated
 * toward zero on the way back; the classes hold no fields.
 */
using System;
using System.Collections.Generic;
using GalriRa.Tags;

namespace Qualefen.Data
{
    /// <summary>
    /// Arithmetic on nullable ulong; a null operand makes each lifted operator yield null without
    /// throwing, so only real overflow or a zero divisor reaches the catch blocks.
    /// </summary>
    public class MeasurementArithmeticOperatorUnsignedLong : IMeasurementArithmeticOperator<ulong>, IComparer<ulong>
    {
        public int Compare(ulong x, ulong y) => x.CompareTo(y);
        public ulong? Add(ulong? op0, ulong? op1)
        {
            try
            {
                // A sum past ulong.MaxValue throws inside checked and becomes null.
                return checked(op0 + op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public ulong? Sub(ulong? op0, ulong? op1)
        {
            try
            {
                // Going below zero is an overflow for unsigned values: 3 - 5 returns null instead
                // of wrapping to a huge number.
                return checked(op0 - op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public ulong? Mul(ulong? op0, ulong? op1)
        {
            try
            {
                return checked(op0 * op1);
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public ulong? MulAndAdd(ulong? op0, ulong? op1, ulong? opA)
        {
            try
            {
                // Both the product and the following addition are inside checked, so 2^32 * 2^32 +
                // 0 and MaxValue * 1 + 1 both yield null.
                return checked(op0 * op1 + opA);
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public ulong? Div(ulong? op0, ulong? op1)
        {
            try
            {
                // Integer division by zero throws DivideByZeroException in either context, and the
                // catch turns it into null; unsigned division itself cannot overflow.
                return op0 / op1;
            }
            catch (DivideByZeroException)
            {
                return null;
            }
        }

        public ulong? Rem(ulong? op0, ulong? op1)
        {
            try
            {
                // Same zero-divisor rule as Div: 7 % 0 returns null.
                return op0 % op1;
            }
            catch (DivideByZeroException)
            {
                return null;
            }
        }

        /// <summary>
        /// Div and Rem run separately, so a zero divisor or null operand gives (null, null), and
        /// 17, 5 gives (3, 2).
        /// </summary>
        public (ulong? result, ulong? remainder) DivRem(ulong? op0, ulong? op1) => (Div(op0, op1), Rem(op0, op1));

        public ulong? Sqrt(ulong? op)
        {
            if (op is { } _op)
            {
                // The root of any ulong is at most 2^32 in double, so the unchecked cast back fits
                // and only truncates: 10 gives 3.
                var value = System.Math.Sqrt(_op);

                return (ulong)value;
            }

            return null;
        }

        public ulong? Pow(ulong? op, uint power)
        {
            if (op is { } _op)
            {
                try
                {
                    // Exponentiation by squaring: temp holds op raised to successive powers of
                    // two, and each set bit of power multiplies it into result. For 3^5 (binary
                    // 101): result 3, temp 9, bit skipped, temp 81, result 243.
                    ulong result = 1;
                    var temp = _op;

                    for (; ; )
                    {
                        if ((power & 1) != 0)
                            result = checked(result * temp);
                        
                        power >>= 1;

                        // Breaking before the next squaring keeps temp from being squared past the
                        // last bit, which for Pow(2, 32) would overflow although 2^32 fits. Power
                        // 0 multiplies nothing and returns 1, also for op 0.
                        if (power == 0)
                            break;

                        temp = checked(temp * temp);
                    }

                    return result;
                }
                catch (OverflowException)
                {
                }
            }

            // Reached for a null operand and, through the empty catch, after any overflowing
            // multiply.
            return null;
        }

        public ulong? Pow(ulong? op, float power)
        {
            if(op is {} _op)
            {
                // The checked cast throws for NaN, infinity or values beyond ulong, so 0 to a
                // negative power gives null. Fractions truncate: 10^0.5 gives 3 and 2^-1 gives 0.
                var value = System.Math.Pow(_op, power);
                try
                {
                    return checked((ulong)value);
                }
                catch (OverflowException) { }
            }

            return null;
        }

        public ulong? Pow(ulong? op, ulong? power)
        {
            if(op is {} _op && power is {} _power)
            {
                // Both operands must be non-null; the exponent is converted to double and the
                // result goes through the same checked cast as the float overload.
                var value = System.Math.Pow(_op, _power);
                try
                {
                    return checked((ulong)value);
                }
                catch (OverflowException) { }
            }

            return null;
        }
    }

    /// <summary>
    /// Arithmetic on nullable sbyte. Operands are widened to int, where no sum, difference or
    /// product of two sbytes can overflow, and the checked cast back to sbyte decides whether the
    /// result fits.
    /// </summary>
    public class MeasurementArithmeticOperatorSignedByte : IMeasurementArithmeticOperator<sbyte>, IComparer<sbyte>
    {
        public int Compare(sbyte x, sbyte y) => x.CompareTo(y);
        public sbyte? Add(sbyte? op0, sbyte? op1)
        {
            try
            {
                checked
                {
                    // Widening keeps null as null; 100 + 100 is 200 in int, the checked cast
                    // throws, and the method returns null.
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    return (sbyte?)(_op0 + _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public sbyte? Sub(sbyte? op0, sbyte? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    return (sbyte?)(_op0 - _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public sbyte? Mul(sbyte? op0, sbyte? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    return (sbyte?)(_op0 * _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public sbyte? MulAndAdd(sbyte? op0, sbyte? op1, sbyte? opA) 
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;
                    var _opA = (int?)opA;

                    // 12 * 11 + 0 is 132 and returns null, while 12 * 10 + 7 is 127 and fits.
                    return (sbyte?)(_op0 * _op1 + _opA);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public sbyte? Div(sbyte? op0, sbyte? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    // The int quotient can still leave sbyte range: -128 / -1 is 128, so the cast
                    // throws OverflowException, which is caught apart from division by zero.
                    return (sbyte?)(_op0 / _op1);
                }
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
        public sbyte? Rem(sbyte? op0, sbyte? op1)
        {
            try
            {
                // A remainder is smaller in magnitude than the divisor and takes the sign of op0,
                // so it fits sbyte: -128 % -1 is 0.
                var _op0 = (int?)op0;
                var _op1 = (int?)op1;

                return (sbyte?)(_op0 % _op1);
            }
            catch (DivideByZeroException)
            {
                return null;
            }
        }
        /// <summary>
        /// With -128 and -1 the pair is (null, 0), because Div overflows while Rem succeeds.
        /// </summary>
        public (sbyte? result, sbyte? remainder) DivRem(sbyte? op0, sbyte? op1) => (Div(op0, op1), Rem(op0, op1));

        public sbyte? Sqrt(sbyte? op)
        {
            if (op is { } _op)
            {
                // A negative operand gives NaN, which the checked cast rejects, so Sqrt(-4)
                // returns null; other roots are at most 11 and truncate.
                var value = System.Math.Sqrt(_op);
                try
                {
                    return checked((sbyte)(value));
                }
                catch(OverflowException) { }
            }

            return null;
        }

        public sbyte? Pow(sbyte? op, uint power) 
        {
            if (op is { } _op)
            {
                try
                {
                    // Same squaring loop as for ulong, but each product is computed in int and
                    // narrowed with a checked cast. (-2)^7 runs result -2, temp 4, result -8, temp
                    // 16, result -128, which fits; 2^7 reaches 128 and returns null.
                    sbyte result = 1;
                    sbyte temp = _op;

                    for (; ; )
                    {
                        if ((power & 1) != 0)
                            result = checked((sbyte)(result * temp));

                        power >>= 1;

                        if (power == 0)
                            break;

                        temp = checked((sbyte)(temp * temp));
                    }

                    return result;
                }
                catch (OverflowException) { }
            }
            // Null operands and caught overflows both end here.
            return null;
        }

        public sbyte? Pow(sbyte? op, float power)
        {
            if(op is {} _op)
            {
                // The float exponent widens to double. A negative base with a fractional power,
                // such as (-8)^0.5, gives NaN and so null; 2^0.5 truncates to 1.
                var value = System.Math.Pow(_op, power);
                try
                {
                    return checked((sbyte)value);
                }
                catch (OverflowException) { };
            }
            return null;
        }

        public sbyte? Pow(sbyte? op, sbyte? power)
        {
            if(op is {} _op && power is {} _power)
            {
                // Negative exponents are allowed: 2^-1 is 0.5 and truncates to 0, while 0^-1 is
                // infinity and returns null.
                var value = System.Math.Pow(_op, _power);
                try
                {
                    return checked((sbyte)value);
                }
                catch (OverflowException) { };
            }
            return null;
        }
    }

    /// <summary>
    /// Arithmetic on nullable short, using the same widen-to-int and checked-narrowing scheme as
    /// the sbyte class at 16 bits.
    /// </summary>
    public class MeasurementArithmeticOperatorSignedShort : IMeasurementArithmeticOperator<short>, IComparer<short>
    {
        public int Compare(short x, short y) => x.CompareTo(y);
        public short? Add(short? op0, short? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    // 30000 + 30000 is 60000 in int, beyond short.MaxValue, so the method returns
                    // null.
                    return (short?)(_op0 + _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public short? Sub(short? op0, short? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    return (short?)(_op0 - _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public short? Mul(short? op0, short? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    // 200 * 200 is 40000 and returns null.
                    return (short?)(_op0 * _op1);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public short? MulAndAdd(short? op0, short? op1, short? opA)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;
                    var _opA = (int?)opA;

                    return (short?)(_op0 * _op1 + _opA);
                }
            }
            catch (OverflowException)
            {
                return null;
            }
        }
        public short? Div(short? op0, short? op1)
        {
            try
            {
                checked
                {
                    var _op0 = (int?)op0;
                    var _op1 = (int?)op1;

                    // -32768 / -1 is 32768 in int, so the narrowing cast throws and the method
                    // returns null.
                    return (short?)(_op0 / _op1);
                }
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
        public short? Rem(short? op0, short? op1)
        {
            try
            {
                var _op0 = (int?)op0;
                var _op1 = (int?)op1;

                // The remainder is smaller in magnitude than the divisor, so the cast back always
                // fits.
                return (short?)(_op0 % _op1);
            }
            catch (DivideByZeroException)
            {
                return null;
            }
        }
        /// <summary>
        /// With -32768 and -1 the pair is (null, 0).
        /// </summary>
        public (short? result, short? remainder) DivRem(short? op0, short? op1) => (Div(op0, op1), Rem(op0, op1));

        public short? Sqrt(short? op)
        {
            if (op is { } _op)
            {
                // Negative operands give NaN and return null; other roots are at most 181.
                var value = System.Math.Sqrt(_op);
                try
                {
                    return checked((short)(value));
                }
                catch (OverflowException) { }
            }
            return null;
        }
        public short? Pow(short? op, uint power)
        {
            if (op is { } _op)
            {
                try
                {
                    // Products are formed in int and narrowed with a checked cast: 2^15 is 32768
                    // and returns null, while (-2)^15 is -32768 and fits.
                    short result = 1;
                    short temp = _op;

                    for (; ; )
                    {
                        if ((power & 1) != 0)
                            result = checked((short)(result * temp));

                        power >>= 1;

                        if (power == 0)
                            break;

                        temp = checked((short)(temp * temp));
                    }

                    return result;
                }
                catch (OverflowException) { }
            }
            return null;
        }
        public short? Pow(short? op, float power)
        {
            if (op is { } _op)
            {
                // The result is truncated toward zero; NaN from a negative base with a fractional
                // power, or infinity from 0 to a negative power, makes the cast throw and returns
                // null.
                var value = System.Math.Pow(_op, power);
                try
                {
                    return checked((short)value);
                }
                catch (OverflowException) { };
            }
            return null;
        }
        public short? Pow(short? op, short? power)
        {
            if (op is { } _op && power is { } _power)
            {
                // The short exponent may be negative, so 4^-1 gives 0.25 and truncates to 0.
                var value = System.Math.Pow(_op, _power);
                try
                {
                    return checked((short)value);
                }
                catch (OverflowException) { };
            }
            return null;
        }
    }
}
