/*
 * Template for translating a document between its model form and its storage form. Base fields and
 * attachments are handled here, and subclasses supply the type-specific part through two abstract
 * hooks. Reading first turns AttachmentsV2 into a fresh attachment collection, then calls the
 * hook, so the subclass receives the collection ready to hand to its document. Writing lets the
 * hook create the storage object first and then overwrites every base field on it, so any value
 * the hook sets for those fields is replaced.
 */
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GalriRa.Persistence.InternalDocuments.Translators
{
    public abstract class DocumentBaseTranslator<TInternalDocument, TDocument> : IDocumentTranslator<TInternalDocument, TDocument>
            where TInternalDocument : DocumentBase
            where TDocument : class, ISyncable
    {
        private const string s_guidFormat = "D";
        private static readonly List<Attachment> s_emptyInternalAttachments = new List<Attachment>(0);

        private readonly IAttachmentTranslator m_attachmentTranslator;
        private readonly IAttachmentsCollectionFactory m_attachmentsCollectionFactory;

        protected DocumentBaseTranslator(DocumentType documentType, IAttachmentTranslator attachmentTranslator, IAttachmentsCollectionFactory attachmentsCollectionFactory)
        {
            DocumentType = documentType;
            m_attachmentTranslator = attachmentTranslator ?? throw new ArgumentNullException(nameof(attachmentTranslator));
            m_attachmentsCollectionFactory = attachmentsCollectionFactory ?? throw new ArgumentNullException(nameof(attachmentsCollectionFactory));
        }

        public TDocument TranslateFrom(TInternalDocument internalDocument)
        {
            if (internalDocument == null)
            {
                throw new ArgumentNullException(nameof(internalDocument));
            }

            // A null AttachmentsV2 gives a null array, which the AttachmentsCollectionFactory
            // shown here turns into an empty collection. Duplicate names keep only the first
            // attachment.
            var documentAttachments = internalDocument.AttachmentsV2?.Select(a => m_attachmentTranslator.TranslateFrom(a)).ToArray();
            var attachments = m_attachmentsCollectionFactory.Create(documentAttachments);
            var document = TranslateFromInternalDocument(internalDocument, attachments);
            return document;
        }

        public TInternalDocument TranslateTo(TDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            TInternalDocument internalDocument = TranslateToInternalDocument(document);
            internalDocument.Id = ConvertToString(document.Id);
            // The conversion truncates to whole seconds: a time 1.9 s after the epoch is stored as
            // 1, so a round trip loses the sub-second part.
            internalDocument.ModifiedTime = new DateTimeOffset(document.ModifiedTime).ToUnixTimeSeconds();
            internalDocument.UserId = ConvertToString(document.UserId);
            internalDocument.IsLocal = document.IsLocal;
            internalDocument.IsCloud = document.IsCloud;
            // The model's Archived flag is stored as Deleted.
            internalDocument.Deleted = document.Archived;
            internalDocument.DocumentType = (int)document.DocumentType;
            internalDocument.Version = document.Version;
            // A missing attachment collection is stored as the static empty list instead of null.
            internalDocument.AttachmentsV2 = document.Attachments?.Select(a => m_attachmentTranslator.TranslateTo(a)).ToList() ?? s_emptyInternalAttachments;
            return internalDocument;
        }

        public DocumentType DocumentType { get; }

        protected abstract TDocument TranslateFromInternalDocument(TInternalDocument internalDocument, IAttachmentsCollection attachments);

        protected abstract TInternalDocument TranslateToInternalDocument(TDocument document);


        /// <summary>
        /// The result has Kind Utc, which the DocumentBase constructor requires.
        /// </summary>
        protected static DateTime ConvertFromUnixEpochTimestamp(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }

        protected static DateTime ConvertFromUtcTicks(long ticks)
        {
            // Kind is set to Utc for the same reason, so stored ticks can go straight into a
            // document's constructor.
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        protected static string ConvertToString(Guid guid)
        {
            // The D format gives 32 lowercase hex digits in hyphenated groups, written
            // independently of the current culture.
            return guid.ToString(s_guidFormat, CultureInfo.InvariantCulture);
        }
    }
}
