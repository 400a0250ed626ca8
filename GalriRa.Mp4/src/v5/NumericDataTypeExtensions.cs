using Qualefen.Data;
using Qualefen.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// <see cref="NumericDataType"/> extension methods.
    /// </summary>
    public static class NumericDataTypeExtensions
    {
        /// <summary>
        /// A value indicating whether this <paramref name="type"/>
        /// is a <see cref="NumericDataType.S8"/>, <see cref="NumericDataType.S16"/>,
        /// <see cref="NumericDataType.S32"/> or <see cref="NumericDataType.S64"/>.
        /// </summary>
        /// <param name="type">An <see cref="NumericDataType"/> instance.</param>
        public static bool IsSignedInteger(this NumericDataType type)
        {
            switch (type)
            {
                case NumericDataType.S8:
                case NumericDataType.S16:
                case NumericDataType.S32:
                case NumericDataType.S64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A value indicating whether this <paramref name="type"/>
        /// is a <see cref="NumericDataType.U8"/>, <see cref="NumericDataType.U16"/>,
        /// <see cref="NumericDataType.U32"/> or <see cref="NumericDataType.U64"/>.
        /// </summary>
        /// <param name="type">An <see cref="NumericDataType"/> instance.</param>
        public static bool IsUnsignedInteger(this NumericDataType type)
        {
            switch (type)
            {
                case NumericDataType.U8:
                case NumericDataType.U16:
                case NumericDataType.U32:
                case NumericDataType.U64:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A value indicating whether this <paramref name="type"/>
        /// is a <see cref="NumericDataType.F32"/> or <see cref="NumericDataType.F64"/>.
        /// </summary>
        /// <param name="type">An <see cref="NumericDataType"/> instance.</param>
        public static bool IsFloating(this NumericDataType type)
        {
            // Only F32 and F64 count as floating; every other value returns false.
            return type == NumericDataType.F32 || type == NumericDataType.F64;
        }

        /// <summary>
        /// Returns an object with the specific type of the <paramref name="type"/>,
        /// with the same value as the specified <paramref name="value"/>.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="value">Value.</param>
        /// <param name="type">Numeric data type.</param>
        /// <exception cref="UnexpectedEnumValueException">
        /// <paramref name="type"/> is unexpected value.
        /// </exception>
        public static object Of<T>(this NumericDataType type, T value) where T : struct, IEquatable<T>, IComparable<T>, IConvertible
        {
            // IConvertible conversions use checked ranges, so converting 300 to S8 or U8 throws
            // OverflowException.
            switch (type)
            {
                case NumericDataType.S8:
                    // The invariant culture means conversions do not depend on the machine's
                    // regional settings.
                    return value.ToSByte(s_conversionFormatProvider);
                case NumericDataType.U8:
                    return value.ToByte(s_conversionFormatProvider);
                case NumericDataType.S16:
                    return value.ToInt16(s_conversionFormatProvider);
                case NumericDataType.U16:
                    return value.ToUInt16(s_conversionFormatProvider);
                case NumericDataType.S32:
                    return value.ToInt32(s_conversionFormatProvider);
                case NumericDataType.U32:
                    return value.ToUInt32(s_conversionFormatProvider);
                case NumericDataType.S64:
                    return value.ToInt64(s_conversionFormatProvider);
                case NumericDataType.U64:
                    return value.ToUInt64(s_conversionFormatProvider);
                // Converting to F32 may lose precision for large integers or doubles, but it does
                // not throw.
                case NumericDataType.F32:
                    return value.ToSingle(s_conversionFormatProvider);
                case NumericDataType.F64:
                    return value.ToDouble(s_conversionFormatProvider);
                default:
                    // Casting to byte assumes the enum values fit in one byte.
                    throw new UnexpectedEnumValueException(nameof(type), (byte)type, typeof(NumericDataType));
            }
        }

        /// <summary>
        /// A size in bytes for the current <paramref name="type"/>.
        /// </summary>
        /// <param name="type">Numeric data type.</param>
        public static int SizeInBytes(this NumericDataType type)
        {
            // Gives unmanaged sizes, for example 1 for S8, 4 for F32 and 8 for U64.
            return Marshal.SizeOf(type.ToDataType().ToSystemDataType());
        }
        /// <summary>
        /// Returns a <see cref="DataType"/> representation of the <paramref name="type"/>.
        /// </summary>
        /// <param name="type">Numeric data type.</param>
        public static DataType ToDataType(this NumericDataType type)
        {
            // A type missing from the table throws KeyNotFoundException instead of an enum error.
            return s_dataTypeRepository[type];
        }

        #region Private fields
        private static readonly IFormatProvider s_conversionFormatProvider = CultureInfo.InvariantCulture;
        /// <summary>
        /// Must list every NumericDataType value, or both ToDataType and SizeInBytes throw for the
        /// missing ones.
        /// </summary>
        private static readonly IReadOnlyDictionary<NumericDataType, DataType> s_dataTypeRepository
            = new Dictionary<NumericDataType, DataType>
            {
                [NumericDataType.U8] = DataType.UnsignedByte,
                [NumericDataType.S8] = DataType.SignedByte,
                [NumericDataType.S16] = DataType.SignedShort,
                [NumericDataType.U16] = DataType.UnsignedShort,
                [NumericDataType.S32] = DataType.SignedInteger,
                [NumericDataType.U32] = DataType.UnsignedInteger,
                [NumericDataType.S64] = DataType.SignedLong,
                [NumericDataType.U64] = DataType.UnsignedLong,
                [NumericDataType.F32] = DataType.Single,
                [NumericDataType.F64] = DataType.Double
            };

        #endregion
    }
}
