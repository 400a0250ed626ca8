/*
 * Converts a string into a boxed value of the CLR type that matches a DataType, using invariant
 * number formatting. TryParse returns null when the text does not parse. TryParseOrDefault returns
 * the type's zero instead, and an empty string for null text. Both pass Enumeration and String
 * text through untouched and throw UnexpectedEnumValueException for any other unlisted DataType.
 * Both use the same private helper, so they accept exactly the same input forms.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Qualefen.Exceptions;

namespace Qualefen.Data
{
    public class ValueParser : IValueParser
    {
        public object TryParse(DataType dataType, string originalValue)
        {
            // Stays null unless the selected parser succeeds, so for numeric types a failed parse
            // and a null input both return null.
            object value = null;

            switch (dataType)
            {
                case DataType.Double:
                    if (TryParse<double>(originalValue, double.TryParse, out var float64))
                    {
                        value = float64;
                    }

                    break;

                case DataType.SignedInteger:
                    if (TryParse<int>(originalValue, int.TryParse, out var int32))
                    {
                        value = int32;
                    }

                    break;

                case DataType.UnsignedInteger:
                    if (TryParse<uint>(originalValue, uint.TryParse, out var uInt32))
                    {
                        value = uInt32;
                    }

                    break;

                case DataType.SignedShort:
                    // The result is boxed as the exact parsed type, here a short, so callers must
                    // unbox to short rather than to int.
                    if (TryParse<short>(originalValue, short.TryParse, out var int16))
                    {
                        value = int16;
                    }

                    break;

                case DataType.UnsignedShort:
                    if (TryParse<ushort>(originalValue, ushort.TryParse, out var uInt16))
                    {
                        value = uInt16;
                    }

                    break;

                case DataType.SignedLong:
                    if (TryParse<long>(originalValue, long.TryParse, out var int64))
                    {
                        value = int64;
                    }

                    break;

                case DataType.UnsignedLong:
                    if (TryParse<ulong>(originalValue, ulong.TryParse, out var uInt64))
                    {
                        value = uInt64;
                    }

                    break;

                case DataType.Single:
                    if (TryParse<float>(originalValue, float.TryParse, out var float32))
                    {
                        value = float32;
                    }

                    break;

                case DataType.SignedByte:
                    if (TryParse<sbyte>(originalValue, sbyte.TryParse, out var int8))
                    {
                        value = int8;
                    }

                    break;

                case DataType.UnsignedByte:
                    if (TryParse<byte>(originalValue, byte.TryParse, out var uInt8))
                    {
                        value = uInt8;
                    }

                    break;

                case DataType.Enumeration:
                case DataType.String:
                    // The text is returned as given, with no check that an enumeration value is
                    // valid; null stays null here, unlike in TryParseOrDefault.
                    value = originalValue;
                    break;

                default:
                    throw new UnexpectedEnumValueException(nameof(dataType), (int)dataType, typeof(DataType));
            }

            return value;
        }

        [ExcludeFromCodeCoverage]
        public object TryParseOrDefault(DataType dataType, string originalValue)
        {
            switch (dataType)
            {
                case DataType.Double:
                    return TryParseOrDefault<double>(originalValue, double.TryParse);

                case DataType.SignedInteger:
                    return TryParseOrDefault<int>(originalValue, int.TryParse);

                case DataType.UnsignedInteger:
                    return TryParseOrDefault<uint>(originalValue, uint.TryParse);

                case DataType.SignedShort:
                    return TryParseOrDefault<short>(originalValue, short.TryParse);

                case DataType.UnsignedShort:
                    return TryParseOrDefault<ushort>(originalValue, ushort.TryParse);

                case DataType.SignedLong:
                    return TryParseOrDefault<long>(originalValue, long.TryParse);

                case DataType.UnsignedLong:
                    return TryParseOrDefault<ulong>(originalValue, ulong.TryParse);

                case DataType.Single:
                    return TryParseOrDefault<float>(originalValue, float.TryParse);

                case DataType.SignedByte:
                    return TryParseOrDefault<sbyte>(originalValue, sbyte.TryParse);

                case DataType.UnsignedByte:
                    return TryParseOrDefault<byte>(originalValue, byte.TryParse);

                case DataType.Enumeration:
                case DataType.String:
                    // A null string becomes empty, so text types never yield null from this
                    // method.
                    return originalValue ?? string.Empty;

                default:
                    throw new UnexpectedEnumValueException(nameof(dataType), (int)dataType, typeof(DataType));
            }
        }

        private static bool TryParse<T>(string value, ParserDelegate<string, T> parser, out T result)
            where T : struct
        {
            // NumberStyles.Any with invariant formatting accepts a period as the decimal
            // separator, comma group separators, surrounding whitespace, exponents and
            // parentheses, so "1,234.5" parses as 1234.5 and "(5)" as -5. A value outside the
            // target type's range, such as "300" for byte, fails.
            return parser(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static T TryParseOrDefault<T>(string value, ParserDelegate<string, T> parser)
            where T : struct
        {
            if (TryParse(value, parser, out var result))
            {
                return result;
            }

            // default(T) is zero for every numeric type, so a failed parse cannot be told apart
            // from a literal "0".
            return default;
        }

        /// <summary>
        /// Matches the framework TryParse overloads that take a style and a format provider, which
        /// lets the numeric types' method groups be passed directly.
        /// </summary>
        private delegate bool ParserDelegate<TValue, TResult>(
            TValue value, NumberStyles style, IFormatProvider provider, out TResult result);
    }
}
