/*
 * Reads one number whose width and signedness are given by a NumericDataType and returns it boxed
 * as an object. The runtime type of the result follows the enum, from byte for U8 up to double for
 * F64, so callers have to cast to the matching type.
 */
using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class NumberValueReader : INumberValueReader
    {
        public object Read(NumericDataType type, IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Each case consumes exactly the width of its type, from 1 byte for S8 or U8 up to 8
            // bytes for F64, S64 or U64.
            switch (type)
            {
                case NumericDataType.F64:
                    return streamReader.ReadDouble();

                case NumericDataType.F32:
                    return streamReader.ReadFloat();

                case NumericDataType.S32:
                    return streamReader.ReadInt();

                case NumericDataType.U32:
                    return streamReader.ReadUnsignedInt();

                case NumericDataType.U64:
                    return streamReader.ReadUnsignedLong();

                case NumericDataType.S64:
                    return streamReader.ReadLong();

                case NumericDataType.S16:
                    return streamReader.ReadShort();

                case NumericDataType.U16:
                    return streamReader.ReadUnsignedShort();

                case NumericDataType.S8:
                    return streamReader.ReadSignedByte();

                case NumericDataType.U8:
                    return streamReader.ReadByte();

                default:
                    // Thrown for any value with no case above, before any bytes are read.
                    throw new Qualefen.Exceptions.UnexpectedEnumValueException(nameof(type), (int)type, typeof(NumericDataType));
            }
        }
    }
}
