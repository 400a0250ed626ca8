/*
 * Removes all locally stored documents tied to one user, across every collection in the LiteDB
 * database, along with their side data. For each collection, it finds the matching documents and
 * deletes each one's attachment directory. For outing documents it also runs a caller-supplied
 * callback to delete their videos. Only then does it bulk-delete the documents, so their IDs are
 * still available during cleanup. IO-related attachment failures and any video-callback failure
 * are logged and do not stop the documents from being deleted.
 */
using GalriRa.Persistence.Documents;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Services
{
    /// <summary>
    /// An implementation of <see cref="ILocalAccountService"/>.
    /// </summary>
    public class LocalAccountService
        : ILocalAccountService
    {
        private readonly ILiteDatabase m_liteDatabase;
        private readonly IDocumentAttachmentLocator m_documentAttachmentLocator;
        private readonly ILocalStorage m_localStorage;
        private readonly ILogger m_logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="LocalAccountService"/> class.
        /// </summary>
        public LocalAccountService(ILiteDBContext dbContext,
                                   IDocumentAttachmentLocator documentAttachmentLocator,
                                   ILocalStorage localStorage,
                                   ILogger logger)
        {
            dbContext.ThrowIfNull(nameof(dbContext));

            m_documentAttachmentLocator = documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
            m_localStorage = localStorage.ThrowIfNull(nameof(localStorage));
            m_logger = logger.ThrowIfNull(nameof(logger));

            // The context's Instance is read once here and reused by every call to
            // DeleteLocalDataAsync.
            m_liteDatabase = dbContext.Instance;
        }

        /// <inheritdoc/>
        public async Task DeleteLocalDataAsync(Guid userId, Func<Guid, CancellationToken, Task> deleteOutingVideosCallback, CancellationToken cancellationToken = default)
        {
            deleteOutingVideosCallback.ThrowIfNull(nameof(deleteOutingVideosCallback));

            // The user ID is matched in its serialization-string form, so it has to use the same
            // format the documents store in UserId. The same query object drives both the Find and
            // the DeleteMany of each collection, so exactly the documents that were cleaned up are
            // the ones removed.
            var userIdQuery = LiteDB.Query.EQ(nameof(DeletionDocument.UserId), userId.ToSerializationString());
            int documentsDeleted = 0;
            foreach (var collectionName in m_liteDatabase.CollectionNames)
            {
                // acquire this collection's documents and get all ones
                // associated with the user's ID
                var collection = m_liteDatabase.GetCollection<DeletionDocument>(collectionName);
                if (collection is null)
                    continue;

                // A skip of 0 and a limit of int.MaxValue fetch every matching document in a
                // single call.
                var documents = collection.Find(userIdQuery, 0, int.MaxValue);
                if (documents is null)
                    continue;

                // attempt to locate the attachment directory based off the ID
                // of the document and attempt to delete the attachment directory
                // from the local storage
                foreach (var document in documents)
                {
                    var id = document.Id;
                    // A document whose Id is null or not a GUID gets no attachment or video
                    // cleanup, but it still matches the query and is removed by DeleteMany below.
                    if (id is null || !Guid.TryParse(id, out var documentId))
                        continue;

                    var attachmentDirectory = m_documentAttachmentLocator.GetAttachmentDirectory(documentId);
                    try
                    {
                        // The directory is deleted recursively, so every attachment file under it
                        // goes too.
                        m_localStorage.DeleteDirectory(attachmentDirectory, true);
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // ignore; no attachments exist anyway
                    }
                    catch (Exception exc) when (exc is IOException ||
                                                exc is UnauthorizedAccessException ||
                                                exc is PathTooLongException)
                    {
                        // After logging, the loop still goes on to the video cleanup for this
                        // document.
                        m_logger.LogException(exc);
                    }

                    // if the document is an outing, delete its videos
                    if (document.DocumentType == DocumentType.Outing)
                    {
                        try
                        {
                            // The callback gets the parsed document GUID. The catch below is
                            // unfiltered, so even a cancellation exception is logged and the loop
                            // carries on.
                            await deleteOutingVideosCallback(documentId, cancellationToken)
                                .ConfigureAwait(false);
                        }
                        catch (Exception exc)
                        {
                            m_logger.LogException(exc);
                        }
                    }
                }

                // in bulk, delete those documents from this collection
                documentsDeleted += collection.DeleteMany(userIdQuery);
            }

            // The count is the sum of DeleteMany results over all collections.
            m_logger.Log(LogSeverity.Information, $"Deleted '{documentsDeleted}' documents for user ID '{userId}'.",
                         nameof(DeleteLocalDataAsync));
        }
    }
}
