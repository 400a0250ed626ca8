/*
 * Reads one bit-field entry: a null-terminated UTF-8 condition string, then a number in the given
 * data type. Both are passed to the factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.IO;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BitFieldEntryReader : IBitFieldEntryReader
    {
        private readonly INumberValueReader m_numberValueReader;
        private readonly IBitFieldEntryFactory m_bitFieldEntryFactory;

        public BitFieldEntryReader(INumberValueReader numberValueReader, IBitFieldEntryFactory bitFieldEntryFactory)
        {
            m_numberValueReader = numberValueReader ?? throw new ArgumentNullException(nameof(numberValueReader));
            m_bitFieldEntryFactory = bitFieldEntryFactory ?? throw new ArgumentNullException(nameof(bitFieldEntryFactory));
        }

        [ExcludeFromCodeCoverage]
        public IBitFieldEntry Read(NumericDataType dataType, IStreamReader streamReader)
        {
            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The condition string comes before the value in the stream. Swapping these two reads
            // would misalign every later read.
            var condition = streamReader.ReadNullTerminatedUtf8String();
            // The reader's result is held as dynamic so its runtime numeric type flows into the
            // factory call below.
            dynamic value = m_numberValueReader.Read(dataType, streamReader);
            // Because value is dynamic, the Create overload is bound at runtime from the value's
            // actual type.
            return m_bitFieldEntryFactory.Create(value, condition);
        }
    }
}
