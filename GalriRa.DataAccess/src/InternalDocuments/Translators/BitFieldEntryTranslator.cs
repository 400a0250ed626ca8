/*
 * Converts a bit field entry between its stored form, which keeps every value in one signed 64-bit
 * number, and the typed document entry. Reading casts the stored number to the integer type named
 * by the channel's data type. Writing widens the boxed value back to 64 bits, so a value written
 * and then read with the same type comes back unchanged.
 */
using System;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translates a bit field entry to and from its stored form; the stored 64-bit value is typed
    /// again by the channel's raw (integer) data type.
    /// </summary>
    public class BitFieldEntryTranslator : IBitFieldEntryTranslator
    {
        private readonly IBitFieldEntryFactory m_bitFieldEntryFactory;

        public BitFieldEntryTranslator(IBitFieldEntryFactory bitFieldEntryFactory)
        {
            m_bitFieldEntryFactory = bitFieldEntryFactory ?? throw new ArgumentNullException(nameof(bitFieldEntryFactory));
        }

        public Documents.IBitFieldEntry TranslateFrom(BitFieldEntry internalDocumentComponent, DataType dataType)
        {
            if (internalDocumentComponent == null)
                throw new ArgumentNullException(nameof(internalDocumentComponent));

            var tag = internalDocumentComponent.Tag;
            var value = internalDocumentComponent.Value;

            // The unchecked casts keep only the low bits: a stored -1 reads as 255 for
            // UnsignedByte, 65535 for UnsignedShort and -1 for SignedByte. Any data type not
            // listed here throws NotSupportedException.
            return dataType switch
            {
                DataType.UnsignedByte => m_bitFieldEntryFactory.Create(tag, unchecked((byte)value)),
                DataType.UnsignedShort => m_bitFieldEntryFactory.Create(tag, unchecked((ushort)value)),
                DataType.UnsignedInteger => m_bitFieldEntryFactory.Create(tag, unchecked((uint)value)),
                DataType.UnsignedLong => m_bitFieldEntryFactory.Create(tag, unchecked((ulong)value)),
                DataType.SignedByte => m_bitFieldEntryFactory.Create(tag, unchecked((sbyte)value)),
                DataType.SignedShort => m_bitFieldEntryFactory.Create(tag, unchecked((short)value)),
                DataType.SignedInteger => m_bitFieldEntryFactory.Create(tag, unchecked((int)value)),
                DataType.SignedLong => m_bitFieldEntryFactory.Create(tag, value),
                _ => throw new NotSupportedException($"Bit field entries of data type {dataType} are not supported."),
            };
        }

        public BitFieldEntry TranslateTo(Documents.IBitFieldEntry documentComponent)
        {
            if (documentComponent == null)
                throw new ArgumentNullException(nameof(documentComponent));

            return new BitFieldEntry
            {
                Tag = documentComponent.Tag,
                Value = documentComponent.BoxedValue is ulong unsignedValue ? unchecked((long)unsignedValue) : Convert.ToInt64(documentComponent.BoxedValue),
            };
        }
    }
}
