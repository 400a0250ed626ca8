/*
 * Fixes the component translator to stored Attachment records and IAttachment models.
 */
using GalriRa.Persistence.Documents;

namespace GalriRa.Persistence.InternalDocuments.Translators
{
    public interface IAttachmentTranslator : IDocumentComponentTranslator<Attachment, IAttachment>
    {
    }
}
