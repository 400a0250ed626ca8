using System;
using System.IO;
using GalriRa.Persistence.Documents;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class DocumentAttachmentLocator : IDocumentAttachmentLocator
    {
        /// <summary>
        /// Denotes the root directory where documents are kept.
        /// </summary>
        private const string s_rootDir = "Documents";

        /// <inheritdoc />
        public string GetAttachmentLocalStorageName(Guid documentId, string attachment)
        {
            // Blank names are rejected so the result ends in a file segment rather than collapsing
            // onto the document directory.
            attachment.ThrowIfNullOrWhiteSpace(nameof(attachment));
            return Path.Combine(s_rootDir, documentId.ToString(), attachment);
        }

        /// <inheritdoc />
        public string GetAttachmentLocalStorageName(Guid documentId, IAttachment attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }

            return GetAttachmentLocalStorageName(documentId, attachment.Name);
        }

        /// <inheritdoc />
        public string GetAttachmentDirectory(Guid documentId)
        {
            // Gives the same Documents/<id> prefix that the attachment paths are built under.
            return Path.Combine(s_rootDir, documentId.ToString());
        }
    }
}
