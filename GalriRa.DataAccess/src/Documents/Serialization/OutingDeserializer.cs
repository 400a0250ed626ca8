/*
 * Imports an outing from a stream. The whole stream is read as UTF-8 text, deserialized from JSON
 * into the internal outing document, adjusted, translated to the public outing model and inserted
 * into the local repository. All the public overloads lead into one private method, whose optional
 * arguments decide which fields are overridden. Creation timestamps come from GetTime, which
 * shares m_minimumTime under a lock so that timestamps issued by one instance are at least a
 * minute apart.
 */
using System.IO;
using System.Threading.Tasks;
using GalriRa.DataAccess.Documents.Repositories;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.Persistence.InternalDocuments;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.IO;
using Qualefen.Json;
using System;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Documents.Serialization
{
    public class OutingDeserializer : IOutingDeserializer
    {
        private readonly ILocalRepository<IOuting, InternalDocuments.Outing> m_localRepository;
        private readonly IOutingTranslator m_outingTranslator;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly IJsonSerializer m_jsonSerializer;
        
        /// <summary>
        /// Guards m_minimumTime, which concurrent imports read and advance.
        /// </summary>
        private readonly object m_timeLock = new object();
        private static readonly TimeSpan s_minimumTimeGap = TimeSpan.FromMinutes(1.0);
        /// <summary>
        /// The earliest time the next import may be stamped with. It starts at MinValue, so the
        /// first call uses the current time.
        /// </summary>
        private DateTime m_minimumTime = DateTime.MinValue;
        

        public OutingDeserializer([ValidatedNotNull] ILocalRepository<IOuting, InternalDocuments.Outing> localRepository,
            [ValidatedNotNull] IOutingTranslator outingTranslator, [ValidatedNotNull] StreamReaderFactory streamReaderFactory,
            [ValidatedNotNull] IJsonSerializer jsonSerializer)
        {
            this.m_localRepository = localRepository.ThrowIfNull(nameof(localRepository));
            this.m_outingTranslator = outingTranslator.ThrowIfNull(nameof(outingTranslator));
            this.m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
            this.m_jsonSerializer = jsonSerializer.ThrowIfNull(nameof(jsonSerializer));
        }

        public Task<bool> DeserializeAndInsertAsync(Stream stream)
        {
            return InternalDeserializeAndInsertAsync(stream);
        }

        public Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId)
        {
            return InternalDeserializeAndInsertAsync(stream, outingId);
        }

        [Obsolete("Replaced by method to add support for OutingTypeTags.")]
        public Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId, Guid trackId)
        {
            return InternalDeserializeAndInsertAsync(stream, outingId, trackId);
        }

        public Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId, Guid trackId, string outingTypeTag)
        {
            return InternalDeserializeAndInsertAsync(stream, outingId, trackId, outingTypeTag);
        }

        /// <summary>
        /// Keeps only the text after the last underscore and prefixes the new outing id. For
        /// example, "a_b_photo.jpg" becomes the id, an underscore and "photo.jpg". Names with no
        /// underscore are returned unchanged.
        /// </summary>
        public string GetUpdatedAttachmentName(string attachmentName, Guid outingId)
        {
            attachmentName.ThrowIfNullOrWhiteSpace(nameof(attachmentName));
            var lastUnderscoreIndex = attachmentName.LastIndexOf('_');

            if (lastUnderscoreIndex == -1)
            {
                return attachmentName;
            }

            var attachmentCopy = attachmentName.Substring(lastUnderscoreIndex + 1);
            return $"{outingId.ToSerializationString()}_{attachmentCopy}";
        }

        /// <summary>
        /// Returns false only when no outing could be deserialized; otherwise the result is the
        /// repository's insert result. When no type tag is passed, this default replaces whatever
        /// tag the stream carried.
        /// </summary>
        private async Task<bool> InternalDeserializeAndInsertAsync(Stream stream, Guid? outingId = null, Guid? trackId = null, string outingTypeTag = "com.qualefen.outingtype.none")
        {
            var internalOuting = await GetInternalOutingAsync(stream).ConfigureAwait(false);

            if (internalOuting == null)
                return false;

            // A new id also renames the attachments, so their names carry the new id instead of
            // the old prefix.
            if (outingId.HasValue)
            {
                var localOutingId = outingId.Value;
                internalOuting.Id = localOutingId.ToSerializationString();

                foreach (var attachment in internalOuting.AttachmentsV2)
                {
                    attachment.Name = GetUpdatedAttachmentName(attachment.Name, localOutingId);
                }
                
            }
                
            internalOuting.IsLocal = true;

            // Without a track id, the deserialized value is kept.
            if(trackId.HasValue)
                internalOuting.TrackId = trackId.Value.ToSerializationString();
            
            internalOuting.TypeTag = outingTypeTag;
            
            // Both creation fields get the same spaced timestamp, in ticks.
            var timeStamp = GetTime().Ticks;

            internalOuting.CreatedTime = timeStamp;
            internalOuting.LocalCreatedTime = timeStamp;
            
            var outing = m_outingTranslator.TranslateFrom(internalOuting);

            return m_localRepository.Insert(outing, true);
        }

        private async Task<InternalDocuments.Outing> GetInternalOutingAsync(Stream stream)
        {
            string serializedOuting = null;

            // Disposing the owned instance at the end of the using block releases the reader once
            // the text has been read.
            using (var streamReader = m_streamReaderFactory(stream, false))
            {
                serializedOuting = await streamReader.Value.ReadAllAsUtf8StringAsync().ConfigureAwait(false);
            }

            InternalDocuments.Outing internalOuting = null;

            // Only a non-null string is handed to the JSON serializer; a null string flows back as
            // a null outing.
            if (serializedOuting != null)
            {
                internalOuting = m_jsonSerializer.Deserialize<InternalDocuments.Outing>(serializedOuting);
            }

            return internalOuting;
        }

        private DateTime GetTime()
        {
            DateTime timeToUse;

            lock (m_timeLock)
            {
                timeToUse = DateTime.UtcNow;

                if (timeToUse < m_minimumTime)
                {
                    timeToUse = m_minimumTime;
                }

                // For example, calls at T and at T plus 5 seconds are stamped T and T plus 60
                // seconds, and the next call can be stamped no earlier than T plus 120 seconds.
                m_minimumTime = timeToUse + s_minimumTimeGap;
            }

            return timeToUse;
        }
        
    }
}
