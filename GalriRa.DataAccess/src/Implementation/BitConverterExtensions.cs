/*
 * Converts values of a fixed set of primitive types to and from byte arrays by routing generic
 * calls to the matching method of a supplied IBitConverter. GetBytes writes a value and
 * ToPrimitive reads one from a buffer at an offset. Both accept the same eleven types and throw
 * NotSupportedException for any other struct, so a new type must be added to both lists.
 */
using System;
using Qualefen.IO;

namespace GalriRa.DataAccess.Implementation
{
    internal static class BitConverterExtensions
    {
        /// <summary>
        /// The if-chain only decides which types are allowed, since every branch makes the same
        /// call. Because objValue is dynamic, the bitConverter.GetBytes overload is chosen at run
        /// time from the value's actual type, so an int value reaches the int overload.
        /// </summary>
        internal static byte[] GetBytes<T>(this IBitConverter bitConverter, T value) where T : struct
        {
            // Putting the value in a dynamic defers overload resolution to run time, which a plain
            // generic T could not do at compile time.
            dynamic objValue = value;
            // T is constrained to struct, so value is never null here.
            var valueType = value.GetType();

            byte[] ret;

            if (valueType == typeof(double))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(int))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(float))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(bool))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(short))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(ushort))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(uint))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(long))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(ulong))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(sbyte))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else if (valueType == typeof(byte))
            {
                ret = bitConverter.GetBytes(objValue);
            }
            else
            {
                // Reached for any other struct, including enums, because GetType returns the enum
                // type itself rather than its underlying integer type.
                throw new NotSupportedException(string.Format("{0} is not supported.", valueType));
            }

            return ret;
        }

        /// <summary>
        /// Dispatches on typeof(T), since there is no value to inspect. For example,
        /// ToPrimitive&lt;int&gt;(buf, 4) calls ToInt32(buf, 4). The buffer and offset are passed
        /// on unchanged, with no checks in this method.
        /// </summary>
        internal static T ToPrimitive<T>(this IBitConverter bitConverter, byte[] buffer, int offset) where T : struct
        {
            var valueType = typeof(T);

            // Declared dynamic so the single return converts each branch's concrete result to T at
            // run time. Each branch yields exactly T, so that conversion succeeds.
            dynamic ret;

            if (valueType == typeof(double))
            {
                ret = bitConverter.ToDouble(buffer, offset);
            }
            else if (valueType == typeof(int))
            {
                ret = bitConverter.ToInt32(buffer, offset);
            }
            else if (valueType == typeof(float))
            {
                ret = bitConverter.ToSingle(buffer, offset);
            }
            else if (valueType == typeof(bool))
            {
                ret = bitConverter.ToBoolean(buffer, offset);
            }
            else if (valueType == typeof(short))
            {
                ret = bitConverter.ToInt16(buffer, offset);
            }
            else if (valueType == typeof(ushort))
            {
                ret = bitConverter.ToUInt16(buffer, offset);
            }
            else if (valueType == typeof(uint))
            {
                ret = bitConverter.ToUInt32(buffer, offset);
            }
            else if (valueType == typeof(long))
            {
                ret = bitConverter.ToInt64(buffer, offset);
            }
            else if (valueType == typeof(ulong))
            {
                ret = bitConverter.ToUInt64(buffer, offset);
            }
            else if (valueType == typeof(sbyte))
            {
                ret = bitConverter.ToSByte(buffer, offset);
            }
            else if (valueType == typeof(byte))
            {
                ret = bitConverter.ToByte(buffer, offset);
            }
            else
            {
                // Same rejection as in GetBytes, so an unsupported type fails before the buffer is
                // read.
                throw new NotSupportedException(string.Format("{0} is not supported.", valueType));
            }

            return ret;
        }
    }
}
