/*
 * Translates operation-log documents between stored and model form on top of
 * DocumentBaseTranslator, which is constructed with the operation-log document type and the
 * attachment services. The base type declares the two protected overrides here. This class
 * converts the nested operations through the injected operation translator and maps the
 * log-specific fields, such as the sync timestamp and the logged document type.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using System.Linq;
using GalriRa.Persistence;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class OperationLogTranslator : DocumentBaseTranslator<OperationLog, IOperationLog>, IOperationLogTranslator
    {
        private readonly IOperationTranslator m_operationTranslator;

        public OperationLogTranslator(IAttachmentTranslator attachmentTranslator,
                                      IAttachmentsCollectionFactory attachmentsCollectionFactory,
                                      IOperationTranslator operationTranslator)
            : base(DocumentType.OperationLog, attachmentTranslator, attachmentsCollectionFactory)
        {
            m_operationTranslator = operationTranslator ?? throw new ArgumentNullException(nameof(operationTranslator));
        }

        protected override IOperationLog TranslateFromInternalDocument(OperationLog internalDocument, IAttachmentsCollection attachments)
        {
            if (internalDocument == null)
            {
                throw new ArgumentNullException(nameof(internalDocument));
            }

            if (attachments == null)
            {
                throw new ArgumentNullException(nameof(attachments));
            }

            // Unlike the event-group translator, this translates the operations eagerly with
            // ToList, so each stored operation is converted once here. A null list becomes empty.
            IEnumerable<IOperation> operations = internalDocument.Operations?.Select(p => m_operationTranslator.TranslateFrom(p)).ToList() ?? Enumerable.Empty<IOperation>();

            // The id and user id are stored as strings, and new Guid throws FormatException when
            // they are not valid GUID text. The integer document types are cast without range
            // checks, so an unknown number becomes an unnamed enum value.
            return new Documents.OperationLog(new Guid(internalDocument.Id),
                                              ConvertFromUnixEpochTimestamp(internalDocument.ModifiedTime),
                                              new Guid(internalDocument.UserId),
                                              internalDocument.IsLocal,
                                              internalDocument.IsCloud,
                                              internalDocument.Deleted,
                                              (DocumentType)internalDocument.DocumentType,
                                              internalDocument.Version,
                                              ConvertFromUtcTicks(internalDocument.LastSyncTimeStamp),
                                              (DocumentType)internalDocument.LoggedDocumentType,
                                              operations,
                                              attachments);
        }

        protected override OperationLog TranslateToInternalDocument(IOperationLog document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var ops = document.Operations?.Select(p => m_operationTranslator.TranslateTo(p)).ToList() ?? new List<Operation>();

            // This override sets only the sync timestamp, the operation list and the logged
            // document type. The timestamp is written as ticks and read back through
            // ConvertFromUtcTicks.
            return new OperationLog()
                   {
                       LastSyncTimeStamp   = document.LastSyncTimestamp.Ticks,
                       Operations          = ops,
                       LoggedDocumentType  = (int)document.LoggedDocumentType,
                   };
        }
    }
}
