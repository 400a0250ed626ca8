/*
 * Maps the DataType enumeration onto CLR numeric and string types. It classifies a type as
 * integer, floating or numeric, converts a value into it, gives its bit width, checks a boxed
 * value against it, and gives the matching System.Type and its range. MinValue and MaxValue chain
 * through ToSystemDataType into Number's range table, so those three must stay consistent with
 * each other. Unknown enumeration values throw instead of falling through.
 */
#nullable enable
namespace Qualefen.Data
{
    public static class DataTypeExtensions
    {
        /// <summary>
        /// Invariant culture keeps conversions, string ones above all, the same on every machine
        /// whatever the current culture is.
        /// </summary>
        private static readonly global::System.IFormatProvider s_conversionFormatProvider = global::System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Only the eight fixed-width integer members count; Single, Double, Json and String do
        /// not.
        /// </summary>
        public static bool IsInteger(this global::Qualefen.Data.DataType dataType)
        {
            return dataType == global::Qualefen.Data.DataType.SignedByte
                || dataType == global::Qualefen.Data.DataType.SignedShort
                || dataType == global::Qualefen.Data.DataType.SignedInteger
                || dataType == global::Qualefen.Data.DataType.SignedLong
                || dataType == global::Qualefen.Data.DataType.UnsignedByte
                || dataType == global::Qualefen.Data.DataType.UnsignedShort
                || dataType == global::Qualefen.Data.DataType.UnsignedInteger
                || dataType == global::Qualefen.Data.DataType.UnsignedLong;
        }
        public static bool IsFloating(this global::Qualefen.Data.DataType dataType)
        {
            return dataType == global::Qualefen.Data.DataType.Single || dataType == global::Qualefen.Data.DataType.Double;
        }
        public static bool IsNumeric(this global::Qualefen.Data.DataType dataType)
        {
            return dataType.IsInteger() || dataType.IsFloating();
        }
        /// <summary>
        /// Each case calls the IConvertible conversion for the target type and boxes the result as
        /// IConvertible. For built-in types, an out-of-range value such as 300 into UnsignedByte
        /// throws OverflowException, and a double into an integer type rounds, so 3.7 as
        /// SignedInteger gives 4.
        /// </summary>
        public static global::System.IConvertible Of<T>(this global::Qualefen.Data.DataType type, T value) where T : global::System.IConvertible
        {
            switch (type)
            {
                case global::Qualefen.Data.DataType.UnsignedByte:
                    return value.ToByte(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.UnsignedShort:
                    return value.ToUInt16(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.UnsignedInteger:
                    return value.ToUInt32(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.UnsignedLong:
                    return value.ToUInt64(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.SignedByte:
                    return value.ToSByte(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.SignedShort:
                    return value.ToInt16(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.SignedInteger:
                    return value.ToInt32(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.SignedLong:
                    return value.ToInt64(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.Single:
                    return value.ToSingle(s_conversionFormatProvider);
                case global::Qualefen.Data.DataType.Double:
                    return value.ToDouble(s_conversionFormatProvider);
                // Json and String both produce a plain string; no JSON check or formatting happens
                // here.
                case global::Qualefen.Data.DataType.Json:
                case global::Qualefen.Data.DataType.String:
                    return value.ToString(s_conversionFormatProvider)!;
                default:
                    throw new global::Qualefen.Exceptions.UnexpectedEnumValueException(nameof(type), (int)type, typeof(global::Qualefen.Data.DataType));
            }
        }
        /// <summary>
        /// Gives the storage width in bits: 8, 16, 32 or 64, with Single grouped with the 32-bit
        /// integers and Double with the 64-bit ones.
        /// </summary>
        public static byte LengthInBits(this global::Qualefen.Data.DataType dataType)
        {
            switch (dataType)
            {
                case global::Qualefen.Data.DataType.UnsignedByte:
                case global::Qualefen.Data.DataType.SignedByte:
                    return 1 * 8;
                case global::Qualefen.Data.DataType.UnsignedShort:
                case global::Qualefen.Data.DataType.SignedShort:
                    return 2 * 8;
                case global::Qualefen.Data.DataType.UnsignedInteger:
                case global::Qualefen.Data.DataType.SignedInteger:
                case global::Qualefen.Data.DataType.Single:
                    return 4 * 8;
                case global::Qualefen.Data.DataType.UnsignedLong:
                case global::Qualefen.Data.DataType.SignedLong:
                case global::Qualefen.Data.DataType.Double:
                    return 8 * 8;
                // Text types have no fixed width, so they report 0 instead of throwing.
                case global::Qualefen.Data.DataType.Json:
                case global::Qualefen.Data.DataType.String:
                    return 0;
                default:
                    throw new global::Qualefen.Exceptions.UnexpectedEnumValueException(nameof(dataType), (int)dataType, typeof(global::Qualefen.Data.DataType));
            }
        }
        /// <summary>
        /// Requires the exact runtime type, with no widening: a boxed int does not match
        /// SignedLong, and a boxed byte does not match UnsignedShort. A null value gives false for
        /// every known member.
        /// </summary>
        public static bool Matches(this global::Qualefen.Data.DataType dataType, object value)
        {
            switch (dataType)
            {
                case global::Qualefen.Data.DataType.UnsignedByte:
                    return value is byte;
                case global::Qualefen.Data.DataType.UnsignedShort:
                    return value is ushort;
                case global::Qualefen.Data.DataType.UnsignedInteger:
                    return value is uint;
                case global::Qualefen.Data.DataType.UnsignedLong:
                    return value is ulong;
                case global::Qualefen.Data.DataType.SignedByte:
                    return value is sbyte;
                case global::Qualefen.Data.DataType.SignedShort:
                    return value is short;
                case global::Qualefen.Data.DataType.SignedInteger:
                    return value is int;
                case global::Qualefen.Data.DataType.SignedLong:
                    return value is long;
                case global::Qualefen.Data.DataType.Single:
                    return value is float;
                case global::Qualefen.Data.DataType.Double:
                    return value is double;
                // Json is checked only for being a string, not for holding valid JSON.
                case global::Qualefen.Data.DataType.Json:
                case global::Qualefen.Data.DataType.String:
                    return value is string;
                default:
                    throw new global::Qualefen.Exceptions.UnexpectedEnumValueException(nameof(dataType), (int)dataType, typeof(global::Qualefen.Data.DataType));
            }
        }
        /// <summary>
        /// Unlike the other switches here, an unknown member throws NotSupportedException rather
        /// than UnexpectedEnumValueException.
        /// </summary>
        public static global::System.Type ToSystemDataType(this global::Qualefen.Data.DataType dataType)
        {
            switch (dataType)
            {
                case global::Qualefen.Data.DataType.UnsignedByte:
                    return typeof(byte);
                case global::Qualefen.Data.DataType.UnsignedShort:
                    return typeof(ushort);
                case global::Qualefen.Data.DataType.UnsignedInteger:
                    return typeof(uint);
                case global::Qualefen.Data.DataType.UnsignedLong:
                    return typeof(ulong);
                case global::Qualefen.Data.DataType.SignedByte:
                    return typeof(sbyte);
                case global::Qualefen.Data.DataType.SignedShort:
                    return typeof(short);
                case global::Qualefen.Data.DataType.SignedInteger:
                    return typeof(int);
                case global::Qualefen.Data.DataType.SignedLong:
                    return typeof(long);
                case global::Qualefen.Data.DataType.Single:
                    return typeof(float);
                case global::Qualefen.Data.DataType.Double:
                    return typeof(double);
                case global::Qualefen.Data.DataType.Json:
                case global::Qualefen.Data.DataType.String:
                    return typeof(string);
                default:
                    throw new global::System.NotSupportedException(string.Format("{0} is not supported.", dataType));
            }
        }
        /// <summary>
        /// The numeric check comes first, so Json and String throw here rather than reaching the
        /// range lookup.
        /// </summary>
        public static object MinValue(this global::Qualefen.Data.DataType type)
        {
            if(!type.IsNumeric()) throw new global::System.NotSupportedException(string.Format("{0} is not a numeric type.", type));
            // Number's table covers all ten numeric members, so the result is boxed in the CLR
            // type. For example, SignedShort gives a boxed short of -32768.
            return global::Qualefen.Data.Number.GetMinValue(type.ToSystemDataType())!;
        }
        public static object MaxValue(this global::Qualefen.Data.DataType type)
        {
            if(!type.IsNumeric()) throw new global::System.NotSupportedException(string.Format("{0} is not a numeric type.", type));
            return global::Qualefen.Data.Number.GetMaxValue(type.ToSystemDataType())!;
        }
    }
}
