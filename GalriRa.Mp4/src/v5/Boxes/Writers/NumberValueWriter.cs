/*
 * Writes a boxed number to the stream in one of two forms. The tagged overload writes the
 * NumericDataType as one byte, then the value at the width that type names. The untagged overload
 * picks the width from the value's runtime type and writes no type marker. Both accept the eight
 * fixed-width integer types plus float and double, and anything else throws.
 */
using System;
using Qualefen.Exceptions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class NumberValueWriter : INumberValueWriter
    {
        /// <inheritdoc />
        public void Write(NumericDataType numericDataType, object boxedValue, IStreamWriter streamWriter)
        {
            if (boxedValue == null)
            {
                throw new ArgumentNullException(nameof(boxedValue));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // The enum is cast to byte, so the tag always takes one byte; the case below then sets
            // the width, for example U16 with a boxed (ushort)500 writes the tag byte plus two
            // value bytes.
            streamWriter.WriteByte((byte)numericDataType);

            switch (numericDataType)
            {
                case NumericDataType.F64:
                    // Each cast is an unboxing conversion, which needs the boxed type to match
                    // exactly. F64 with a boxed float, or U32 with a boxed int, throws
                    // InvalidCastException rather than converting.
                    streamWriter.WriteDouble((double)boxedValue);
                    break;

                case NumericDataType.F32:
                    streamWriter.WriteFloat((float)boxedValue);
                    break;

                case NumericDataType.U64:
                    streamWriter.WriteUnsignedLong((ulong)boxedValue);
                    break;

                case NumericDataType.U32:
                    streamWriter.WriteUnsignedInt((uint)boxedValue);
                    break;

                case NumericDataType.U16:
                    streamWriter.WriteUnsignedShort((ushort)boxedValue);
                    break;

                case NumericDataType.U8:
                    streamWriter.WriteByte((byte)boxedValue);
                    break;

                case NumericDataType.S64:
                    streamWriter.WriteLong((long)boxedValue);
                    break;

                case NumericDataType.S32:
                    streamWriter.WriteInt((int)boxedValue);
                    break;

                case NumericDataType.S16:
                    streamWriter.WriteShort((short)boxedValue);
                    break;

                case NumericDataType.S8:
                    streamWriter.WriteSignedByte((sbyte)boxedValue);
                    break;

                default:
                    // A value outside the ten listed members, such as an arbitrary integer cast to
                    // NumericDataType, reaches this exception.
                    throw new UnexpectedEnumValueException(nameof(numericDataType), (int)numericDataType, typeof(NumericDataType));
            }
        }

        /// <inheritdoc />
        public void Write(object boxedValue, IStreamWriter streamWriter)
        {
            if (boxedValue == null)
            {
                throw new ArgumentNullException(nameof(boxedValue));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // Each runtime type maps to exactly one write call, so the byte count follows from the
            // type alone: a boxed int 7 writes four bytes, while a boxed (byte)7 writes one. Types
            // such as decimal, char or bool fall through to the ArgumentException below.
            if (boxedValue is double d)
            {
                streamWriter.WriteDouble(d);
            }
            else if (boxedValue is float f)
            {
                streamWriter.WriteFloat(f);
            }
            else if (boxedValue is ulong lu)
            {
                streamWriter.WriteUnsignedLong(lu);
            }
            else if (boxedValue is uint iu)
            {
                streamWriter.WriteUnsignedInt(iu);
            }
            else if (boxedValue is ushort su)
            {
                streamWriter.WriteUnsignedShort(su);
            }
            else if (boxedValue is byte b)
            {
                streamWriter.WriteByte(b);
            }
            else if (boxedValue is long l)
            {
                streamWriter.WriteLong(l);
            }
            else if (boxedValue is int i)
            {
                streamWriter.WriteInt(i);
            }
            else if (boxedValue is short s)
            {
                streamWriter.WriteShort(s);
            }
            else if (boxedValue is sbyte sb)
            {
                streamWriter.WriteSignedByte(sb);
            }
            else
            {
                throw new ArgumentException("Unexpected number value type found.", nameof(boxedValue));
            }
        }
    }
}
