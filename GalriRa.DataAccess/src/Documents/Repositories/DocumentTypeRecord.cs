/*
 * Immutable holder for a DocumentType that may be absent. The repository caches one per type, and
 * null means no attribute was found.
 */
using GalriRa.Persistence.Documents;

namespace GalriRa.DataAccess.Documents.Repositories
{
    public class DocumentTypeRecord : IDocumentTypeRecord
    {
        public DocumentTypeRecord(DocumentType? documentType)
        {
            DocumentType = documentType;
        }

        public DocumentType? DocumentType { get; }
    }
}
