/*
 * Moves the attachment files of local outings and tracks to the storage names the attachment
 * locator derives from each document's id. It reads every outing and track whose IsLocal field is
 * true and keeps only attachment names that exist in local storage. It then moves each file to its
 * new name. A failed move is logged and makes the result false, but the loop goes on. Only files
 * move; the stored documents are not rewritten.
 */
using System.IO;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Storage;
using Qualefen.Data;
using Query = LiteDB.Query;

namespace GalriRa.DataAccess.Migrations;

public class AttachmentsInOwnSubdirectoryMigration : IMigrationActivity
{
    private readonly ILiteCollection<Outing> m_outingCollection;
    private readonly ILiteCollection<Geo.Persistence.InternalDocuments.Track> m_trackCollection;
    private readonly ILogger m_logger;
    private readonly ILocalStorage m_localStorage;
    private readonly IDocumentAttachmentLocator m_documentAttachmentLocator;

    public AttachmentsInOwnSubdirectoryMigration(ILiteDBContext liteDBContext, ILogger logger, ILocalStorage localStorage, IDocumentAttachmentLocator documentAttachmentLocator)
    {
        if (liteDBContext == null)
            throw new ArgumentNullException(nameof(liteDBContext));
        m_outingCollection = liteDBContext.Instance.GetCollection<Outing>();
        m_trackCollection = liteDBContext.Instance.GetCollection<Geo.Persistence.InternalDocuments.Track>();
        m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        m_localStorage = localStorage ?? throw new ArgumentNullException(nameof(localStorage));
        m_documentAttachmentLocator = documentAttachmentLocator ?? throw new ArgumentNullException(nameof(documentAttachmentLocator));
    }


    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
        // success can be set to false if any of the migrations fails
        var success = true;
        var updatedDocCounter = 0;
        var updatedAttachmentCounter = 0;

        // The same filter runs against both collections and matches documents whose IsLocal field
        // is true.
        var filterExpression = Query.EQ(nameof(InternalDocuments.Outing.IsLocal), true);

        var legacyOutings = m_outingCollection.Find(filterExpression);
        var legacyTracks = m_trackCollection.Find(filterExpression);

        // Typing both result sets as DocumentBase lets one loop handle outings and tracks alike.
        // Cancellation is checked once per document.
        foreach (var doc in legacyOutings.Concat<DocumentBase>(legacyTracks))
        {
            // abort when asked to
            cancellationToken.ThrowIfCancellationRequested();

            // Only IOException is caught below, so an id that isn't a GUID throws FormatException
            // out of the whole migration.
            var docId = Guid.Parse(doc.Id);
            m_logger.Log(LogSeverity.Debug, $"Moving attachments for document {docId}.");

            // Names missing from local storage are skipped, so a rerun ignores files that were
            // already moved away from their old names.
            var attachments = doc.Attachments.Where(m_localStorage.Exists);

            foreach (var attachment in attachments)
            {
                // move old attachment to new location
                var newAttachment = m_documentAttachmentLocator.GetAttachmentLocalStorageName(docId, attachment);

                try
                {
                    m_localStorage.MoveFile(attachment, newAttachment);
                    m_logger.Log(LogSeverity.Debug, $"Moved attachment {attachment} to {newAttachment}.");
                    updatedAttachmentCounter++;
                }
                catch (IOException e)
                {
                    // After a failed move the loop continues with the next attachment, and the
                    // failure only shows up in the returned false.
                    m_logger.Log(LogSeverity.Error, $"Failed to move attachment: {attachment}");
                    m_logger.LogException(e);
                    success = false;
                }
            }

            // Every document visited is counted, including ones with no attachments or with failed
            // moves.
            updatedDocCounter++;
        }

        if (updatedDocCounter > 0)
            m_logger.Log(LogSeverity.Information, $"Updated {updatedDocCounter} documents ({updatedAttachmentCounter} attachments) to new directory structure.");

        // The work runs synchronously, so the returned task is already complete.
        return Task.FromResult(success);
    }
}
