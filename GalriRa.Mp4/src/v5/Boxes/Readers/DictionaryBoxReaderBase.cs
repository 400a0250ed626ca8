/*
 * Base for boxes that hold id-to-tag string entries. From the content start it reads pairs of an
 * unsigned 16-bit id and a null-terminated UTF-8 tag until the counted bytes reach the box's
 * content size, then passes the resulting dictionary to the subclass's Create.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Attributes;
using Qualefen.Logging;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public abstract class DictionaryBoxReaderBase<TBox> : BoxReader<TBox>
    {
        /// <summary>
        /// Fixed per-entry overhead: two bytes of id plus the one-byte null terminator.
        /// </summary>
        private const int s_idAndNullTerminatorSizeInBytes = sizeof(ushort) + 1;
        private readonly ILogger m_logger;

        protected DictionaryBoxReaderBase(ILogger logger)
        {
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        protected override TBox ReadBox(
            [ValidatedNotNull]
            BoxMetadata boxMetadata,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader)
        {
            var dictionary = new Dictionary<ushort, string>();
            var bytesRead = 0L;

            // Progress is counted from the entry sizes rather than read from the stream position.
            // A content size of 0 yields an empty dictionary.
            while (bytesRead < (long)boxMetadata.ContentSize)
            {
                var id = streamReader.ReadUnsignedShort();
                var tag = streamReader.ReadNullTerminatedUtf8String();

                try
                {
                    dictionary.Add(id, tag);
                }
                catch (ArgumentException)
                {
                    var log = $"Skipping duplicate entry with id '{id}' and tag '{tag}'.";
                    m_logger.Log(LogSeverity.Warning, log);
                }
                // Example: id 7 with tag "abc" counts 2 + 1 + 3 = 6 bytes. The tag length is its
                // UTF-8 byte count, not its character count.
                bytesRead += s_idAndNullTerminatorSizeInBytes + Encoding.UTF8.GetByteCount(tag);
            }

            return Create(dictionary);
        }

        protected abstract TBox Create(
            [ValidatedNotNull]
            IReadOnlyDictionary<ushort, string> dictionary);
    }
}
