using System;
using GalriRa.Persistence.Documents;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for locating document attachments in local storage.
    /// </summary>
    public interface IDocumentAttachmentLocator
    {
        /// <summary>
        /// Gets the local storage name of an attachment.
        /// </summary>
        string GetAttachmentLocalStorageName(Guid documentId, string attachmentName);

        /// <summary>
        /// Gets the local storage name of an <see cref="IAttachment"/>.
        /// </summary>
        string GetAttachmentLocalStorageName(Guid documentId, IAttachment attachment);

        /// <summary>
        /// Gets the directory containing the attachments of a document.
        /// </summary>
        string GetAttachmentDirectory(Guid documentId);
    }
}
