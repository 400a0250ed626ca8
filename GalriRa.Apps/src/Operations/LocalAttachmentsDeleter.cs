/*
 * Deletes the local files attached to a syncable document. For each attachment it asks the locator
 * for a local storage name, built from the document's id and the attachment, and deletes that
 * file. The local delete operations call it after a repository delete succeeds.
 */
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;

namespace GalriRa.Apps.Operations
{
    public class LocalAttachmentsDeleter : ILocalAttachmentsDeleter
    {
        #region Fields

        private readonly IDocumentAttachmentLocator m_documentAttachmentLocator;
        private readonly ILocalStorage              m_localStorage;

        #endregion

        #region Construction

        public LocalAttachmentsDeleter(IDocumentAttachmentLocator documentAttachmentLocator,
                                       ILocalStorage localStorage)
        {
            m_documentAttachmentLocator =
                documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
            m_localStorage = localStorage.ThrowIfNull(nameof(localStorage));
        }

        #endregion

        #region Methods

        #region ILocalAttachmentsDeleter Members

        public void DeleteAttachments(GalriRa.Persistence.Sync.ISyncable document)
        {
            // A null document throws; a null Attachments list below means there is nothing to
            // delete.
            document.ThrowIfNull(nameof(document));

            if (document.Attachments != null)
            {
                foreach (GalriRa.Persistence.Documents.IAttachment attachment in document.Attachments)
                {
                    // Files are deleted in list order; if DeleteFile throws, the loop stops and
                    // later attachments are not reached.
                    string localStorageElementName =
                        m_documentAttachmentLocator.GetAttachmentLocalStorageName(document.Id, attachment);
                    m_localStorage.DeleteFile(localStorageElementName);
                }
            }
        }

        #endregion

        #endregion
    }
}
