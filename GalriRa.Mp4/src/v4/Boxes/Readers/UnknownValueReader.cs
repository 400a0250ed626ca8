/*
 * Decodes one typed value from the stream, given a four-character name code and a data type code,
 * and routes it into a value entry or, for key/value pairs, into an outing property. The caller
 * supplies both collections and a running byte count by reference, and this method adds to them.
 * The count advances by the type's fixed length from Constants.TypeCodeLengths. Type codes absent
 * from that table are skipped entirely: nothing is read, added or counted.
 */
namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using System.Collections.Generic;
    using GalriRa.DataAccess.Mp4.Boxes;
    using Qualefen.IO;

    /// <summary>
    /// Represents an unknown value reader.
    /// </summary>
    public class UnknownValueReader : IUnknownValueReader
    {
        #region Fields

        /// <summary>
        /// Turns a 32-bit four-character code into its string form and is used both for the value's
        /// name and for FourCc-typed values.
        /// </summary>
        private readonly IFourCCInterpreter m_fourCCInterpreter;
        private readonly OutingPropertyFactory m_outingPropertyFactory;
        private readonly ValueEntryFactory m_valueEntryFactory;

        /// <summary>
        /// Fixed lengths passed to ReadUtf8String for the key and the value of a KeyValuePair
        /// entry.
        /// </summary>
        private const Int32 s_keyLength = 64;
        private const Int32 s_valueLength = 256;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownValueReader"/> class.
        /// </summary>
        /// <param name="fourCCInterpreter">An instance of <see cref="IFourCCInterpreter"/>.</param>
        /// <param name="outingPropertyFactory">An instance of <see cref="OutingPropertyFactory"/>.</param>
        /// <param name="valueEntryFactory">An instance of <see cref="ValueEntryFactory"/>.</param>
        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        public UnknownValueReader(IFourCCInterpreter fourCCInterpreter, OutingPropertyFactory outingPropertyFactory, ValueEntryFactory valueEntryFactory)
        {
            m_fourCCInterpreter = fourCCInterpreter ?? throw new ArgumentNullException(nameof(fourCCInterpreter));
            m_outingPropertyFactory = outingPropertyFactory ?? throw new ArgumentNullException(nameof(outingPropertyFactory));
            m_valueEntryFactory = valueEntryFactory ?? throw new ArgumentNullException(nameof(valueEntryFactory));
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        public void Read(
            IStreamReader streamReader,
            UInt32 nameFourCc,
            DataTypeCode typeCode,
            ICollection<IOutingProperty> outingProperties,
            ICollection<IValueEntry> valueEntries,
            ref Int64 bytesRead)
        {
            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }
            if (outingProperties == null)
            {
                throw new ArgumentNullException(nameof(outingProperties));
            }
            if (valueEntries == null)
            {
                throw new ArgumentNullException(nameof(valueEntries));
            }

            // An unlisted type code returns at once and leaves the stream, both collections and
            // bytesRead untouched.
            if (!Constants.TypeCodeLengths.TryGetValue(typeCode, out Int32 length)) return;

            String name = m_fourCCInterpreter.ConvertToString(nameFourCc);
            Object? value = null;

            switch (typeCode)
            {
                case DataTypeCode.LongString:
                case DataTypeCode.ShortString:
                case DataTypeCode.Time:
                case DataTypeCode.Date:
                case DataTypeCode.Language:
                case DataTypeCode.TimeZone:
                    // All of these text-like codes read a UTF-8 string whose length comes from the
                    // type's table entry.
                    value = streamReader.ReadUtf8String(length);
                    break;
                case DataTypeCode.FourCc:
                    UInt32 fourCcValue = streamReader.ReadUnsignedInt();
                    value = m_fourCCInterpreter.ConvertToString(fourCcValue);
                    break;
                case DataTypeCode.UtcEpochTimestamp:
                    value = streamReader.ReadUnsignedLong();
                    break;
                // A key/value pair becomes an outing property named by the name code, and value
                // stays null, so no value entry is added for it.
                case DataTypeCode.KeyValuePair:
                    String key = streamReader.ReadUtf8String(s_keyLength);
                    String propertyValue = streamReader.ReadUtf8String(s_valueLength);
                    outingProperties.Add(m_outingPropertyFactory(name, key, propertyValue));
                    break;
            }

            // value is set only by the string, FourCc and timestamp cases, so a listed code with
            // no case here produces no entry.
            if (value != null)
            {
                valueEntries.Add(m_valueEntryFactory(name, typeCode, value));
            }

            // bytesRead grows by the table length for every listed code, whichever branch ran.
            bytesRead += length;
        }

        #endregion
    }
}
