/*
 * Converts attachments between the stored record and the IAttachment model, carrying only the name
 * and the version. The model side is built through the injected factory, so the concrete
 * IAttachment type is whatever that factory returns.
 */
using GalriRa.Persistence.Documents;
using System;

namespace GalriRa.Persistence.InternalDocuments.Translators
{
    public class AttachmentTranslator : IAttachmentTranslator
    {
        private readonly AttachmentWithVersionFactory m_attachmentFactory;

        public AttachmentTranslator(AttachmentWithVersionFactory attachmentFactory)
        {
            m_attachmentFactory = attachmentFactory ?? throw new ArgumentNullException(nameof(attachmentFactory));
        }

        public IAttachment TranslateFrom(Attachment internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            // Checks on the name, such as rejecting blanks, happen only inside whatever the
            // factory builds.
            return m_attachmentFactory(internalDocumentComponent.Name, internalDocumentComponent.Version);
        }

        public Attachment TranslateTo(IAttachment documentComponent)
        {
            if(documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }

            // A new record is returned on every call, and it keeps no reference to the model
            // object.
            return new Attachment
            {
                Name = documentComponent.Name,
                Version = documentComponent.Version
            };
        }
    }
}
