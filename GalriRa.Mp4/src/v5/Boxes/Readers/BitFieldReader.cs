/*
 * Reads one labelled bit field. The stream holds, in order: a null-terminated UTF-8 label, a
 * number in the given data type, one "reserved" entry, a one-byte entry count, and that many
 * entries. Entries are read by the shared IBitFieldEntryReader, so each entry is a condition
 * string plus a value. Everything is handed to the factory, and the entry list is typed at runtime
 * to match the field's value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.IO;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BitFieldReader : IBitFieldReader
    {
        private readonly INumberValueReader m_numberValueReader;
        private readonly IBitFieldEntryReader m_bitFieldEntryReader;
        private readonly IBitFieldFactory m_bitFieldFactory;

        public BitFieldReader(INumberValueReader numberValueReader, IBitFieldEntryReader bitFieldEntryReader, IBitFieldFactory bitFieldFactory)
        {
            m_numberValueReader = numberValueReader ?? throw new ArgumentNullException(nameof(numberValueReader));
            m_bitFieldEntryReader = bitFieldEntryReader ?? throw new ArgumentNullException(nameof(bitFieldEntryReader));
            m_bitFieldFactory = bitFieldFactory ?? throw new ArgumentNullException(nameof(bitFieldFactory));
        }

        [ExcludeFromCodeCoverage]
        public IBitField Read(NumericDataType dataType, IStreamReader streamReader)
        {
            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var label = streamReader.ReadNullTerminatedUtf8String();
            dynamic value = m_numberValueReader.Read(dataType, streamReader);
            // The reserved entry uses the same entry format as the listed ones. It is consumed
            // before the count byte and is not counted in it.
            dynamic reserved = m_bitFieldEntryReader.Read(dataType, streamReader);
            // The count is one byte (0 to 255). With 0 no entries are read and an empty list is
            // passed on.
            var bitFieldEntryCount = streamReader.ReadByte();
            // The runtime type of value selects T, so a field whose value is, for example, an int
            // gets a list of IBitFieldEntry<int>.
            dynamic bitFieldEntries = CreateList(value, bitFieldEntryCount);
            if (bitFieldEntryCount > 0)
            {
                for (var i = 0; i < bitFieldEntryCount; i++)
                {
                    bitFieldEntries.Add(m_bitFieldEntryReader.Read(dataType, streamReader));
                }
            }

            // label, value, reserved and the list all reach the factory, which is bound at runtime
            // through dynamic.
            return m_bitFieldFactory.Create(label, value, reserved, bitFieldEntries);
        }

        /// <summary>
        /// Only the type of value is used. The count byte sizes the capacity.
        /// </summary>
        private static System.Collections.Generic.List<IBitFieldEntry<T>> CreateList<T>(T value, int capacity) where T : struct, IEquatable<T>, IComparable<T>, IConvertible
        {
            return new System.Collections.Generic.List<IBitFieldEntry<T>>(capacity);
        }
    }
}
