using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using System;

namespace GalriRa.DataAccess.Documents.Repositories
{
    /// <summary>
    /// Defines a contract for type records that can be used
    /// to describe the association between a type and its <see cref="DocumentType"/>.
    /// </summary>
    public interface IDocumentTypeRecord
    {
        /// <summary>
        /// Gets the document type associated with this record.
        /// </summary>
        DocumentType? DocumentType { get; }
    }

    /// <summary>
    /// Defines a contract for a type repository that can be used to track type associations
    /// with their <see cref="DocumentType"/>.
    /// </summary>
    public interface IDocumentTypeRepository
    {
        /// <summary>
        /// Attempts to obtain the <see cref="DocumentType"/> for the provided <see cref="Type"/>.
        /// </summary>
        /// <param name="type">The type to obtain the <see cref="DocumentType"/> for.</param>
        (bool exists, DocumentType documentType) TryGetFor(Type type);
    }

    /// <summary>
    /// Builds a type record. A null document type is allowed, which represents a type with no
    /// associated document type.
    /// </summary>
    public delegate IDocumentTypeRecord DocumentTypeRecordFactory(DocumentType? documentType);
}
