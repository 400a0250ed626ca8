/*
 * Stores, reads and pages documents of one type in a LiteDB collection for the current session
 * user. Each public document is turned into an internal document by the translator before it is
 * written, and back again after it is read. Ids and user ids are queried as "D"-format Guid
 * strings. Delete, Insert, Update and Upsert report success through OnRepositoryChanged, which can
 * write an entry to the operation logger for this document type and then raises RepositoryChanged.
 */
using GalriRa.Persistence;
using System;
using System.Collections.Generic;
using System.Globalization;
using GalriRa.DataAccess.Documents.Repositories;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.LocalStorage.Indexing;
using GalriRa.DataAccess.LocalStorage.Sessions;
using GalriRa.DataAccess.Sessions;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Extensions;
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage;

/// <summary>
/// Generic over the public document type and its stored internal form, which is linked to it by the
/// injected translator.
/// </summary>
public class LiteDBRepository<TDocument, TInternalDocument> : ILocalRepository<TDocument, TInternalDocument>
    where TDocument : class, ILocalDocument, ICloudDocument
    where TInternalDocument : DocumentBase
{
    private readonly ILocalDbLogger m_localDbLogger;
    private readonly IUserIdSession m_userIdSession;
    /// <summary>
    /// "D" gives the hyphenated 36-character form, so every id passed to LiteDB must be built with
    /// ConvertFrom to match the stored string keys.
    /// </summary>
    private const string s_idGuidFormat = "D"; 

    /// <summary>
    /// Throws NotSupportedException when no DocumentType is registered for TDocument. The indexes
    /// on the collection are created here, so each new repository checks them once at construction.
    /// </summary>
    public LiteDBRepository(ILiteDBContext dbContext,
                            IUserIdSession userIdSession,
                            ILocalDbLoggerRepository localDbLoggerRepository,
                            IDocumentTranslator<TInternalDocument, TDocument> documentTranslator,
                            IDocumentTypeRepository documentTypeRepository,
                            IIndexer<TInternalDocument> indexer)
    {
        dbContext.ThrowIfNull();
        localDbLoggerRepository.ThrowIfNull();
        documentTypeRepository.ThrowIfNull();
        indexer.ThrowIfNull();

        (bool success, DocumentType documentType) = documentTypeRepository.TryGetFor(typeof(TDocument));

        if (!success)
        {
            throw new NotSupportedException($"{typeof(TDocument)} has not been decorated with a {nameof(DocumentTypeAttribute)}.");
        }

        // The logger is shared per document type through the logger repository, so all
        // repositories of the same type write to the same operation log.
        m_localDbLogger = localDbLoggerRepository.GetFor(documentType);
        m_userIdSession = userIdSession.ThrowIfNull();
        DocumentTranslator = documentTranslator.ThrowIfNull();
        Collection = dbContext.Instance.GetCollection<TInternalDocument>();
        DataBase = dbContext.Instance;
        indexer.CreateIfNotExists(Collection);
    }

    /// <summary>
    /// Read again on every access, so queries follow whichever user the session currently holds.
    /// </summary>
    protected Guid UserId => m_userIdSession.Current.Value;

    protected ILiteDatabase DataBase { get; }
    protected ILiteCollection<TInternalDocument> Collection { get; }
    protected IDocumentTranslator<TInternalDocument, TDocument> DocumentTranslator { get; }

    public bool Delete(TDocument document, bool logOperation = true)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // LiteDB returns false when no document has that id; no event or log entry follows in that
        // case.
        bool result = Collection.Delete(ConvertFrom(document.Id));

        if (result)
        {
            OnRepositoryChanged(document, RepositoryAction.Delete, logOperation);
        }

        return result;
    }

    public (bool success, TDocument document) TryGetById(Guid id)
    {
        TDocument document = default;
        TInternalDocument internalDocument = Collection.FindById(ConvertFrom(id));

        if (internalDocument is not null)
        {
            document = DocumentTranslator.TranslateFrom(internalDocument);
        }

        // Success is false both when no row exists and when the translator yields null.
        return (document is not null, document);
    }

    /// <summary>
    /// This is an iterator, so the query runs only when the result is enumerated, and it runs again
    /// on each enumeration.
    /// </summary>
    public IEnumerable<TDocument> GetAll()
    {
        // Skip 0 and limit int.MaxValue return every match, filtered to the current user.
        IEnumerable<TInternalDocument> collection = Collection.Find(Query.EQ(nameof(DocumentBase.UserId),
                                                                             ConvertFrom(UserId)),
                                                                    0,
                                                                    int.MaxValue);

        foreach (TInternalDocument internalDocument in collection)
        {
            yield return DocumentTranslator.TranslateFrom(internalDocument);
        }
    }

    public IReadOnlyList<TDocument> GetPaginated(ISeekingPaginationSession<TInternalDocument> paginationSession)
    {
        if (paginationSession is null)
        {
            throw new ArgumentNullException(nameof(paginationSession));
        }

        var documents = new List<TDocument>();
        ILiteQueryable<TInternalDocument> queryable = Collection.CreateLiteQueryable();
        // The session builds the filter from the user id and the last seen sort value. When it
        // returns null, no Where clause is added at all.
        BsonExpression seekExpression = paginationSession.GenerateSeekExpression(ConvertFrom(UserId));

        if (seekExpression is not null)
        {
            queryable = queryable.Where(seekExpression);
        }

        ILiteQueryableResult<TInternalDocument> result = queryable.OrderBy(paginationSession.SortFieldName,
                                                                           (int)paginationSession.SortOrder)
                                                                  .Limit(paginationSession.MaxItemsPerPage);

        // Pairs of id and sort value for each returned row, which the session keeps so that the
        // next call can seek past the last row.
        var pages = new List<(Guid id, BsonValue seekField)>();

        foreach (TInternalDocument internalDocument in result.ToEnumerable())
        {
            TDocument document = DocumentTranslator.TranslateFrom(internalDocument);
            pages.Add((document.Id, paginationSession.ExtractSeekField(internalDocument)));
            documents.Add(document);
        }

        paginationSession.UpdateSeekComponents(pages);

        return documents;
    }

    /// <summary>
    /// This is an iterator, so the null check and the query run only when enumeration begins, not
    /// when the method is called.
    /// </summary>
    public IEnumerable<TDocument> GetPaginated(ISkippingPaginationSession paginationSession)
    {
        if (paginationSession is null)
        {
            throw new ArgumentNullException(nameof(paginationSession));
        }

        ILiteQueryable<TInternalDocument> queryable = Collection.CreateLiteQueryable();
        BsonExpression userIdExpression = paginationSession.CreateUserIdExpression(ConvertFrom(UserId));

        ILiteQueryableResult<TInternalDocument> result = queryable.Where(userIdExpression)
                                                                  .OrderBy(paginationSession.SortFieldName,
                                                                           (int)paginationSession.SortOrder)
                                                                  .Limit(paginationSession.MaxItemsPerPage)
                                                                  .Offset((paginationSession.CurrentPage - 1) *
                                                                          paginationSession.MaxItemsPerPage);

        foreach (TInternalDocument internalDocument in result.ToEnumerable())
        {
            yield return DocumentTranslator.TranslateFrom(internalDocument);
        }
    }

    /// <summary>
    /// Compares ModifiedTime against timestamp in Unix seconds. Update stores Unix seconds, so both scales
    /// must agree for this filter to mean what it says.
    /// </summary>
    public IEnumerable<TDocument> GetSince(DateTime timestamp)
    {
        IEnumerable<TInternalDocument> collection =
            Collection.Find(Query.And(Query.EQ(nameof(DocumentBase.UserId), ConvertFrom(UserId)),
                                      Query.GTE(nameof(DocumentBase.ModifiedTime),
                                                new DateTimeOffset(timestamp).ToUnixTimeSeconds())),
                            0,
                            int.MaxValue);

        foreach (TInternalDocument internalDocument in collection)
        {
            yield return DocumentTranslator.TranslateFrom(internalDocument);
        }
    }

    public bool Insert(TDocument document, bool logOperation = true)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // Every exception from Insert, including a duplicate id, turns into a false result with no
        // event or log entry.
        TInternalDocument internalDocument = DocumentTranslator.TranslateTo(document);
        bool inserted;

        try
        {
            Collection.Insert(internalDocument);
            inserted = true;
        }
        catch (Exception)
        {
            // ignored
            inserted = false;
        }

        if (inserted)
        {
            OnRepositoryChanged(document, RepositoryAction.Insert, logOperation);
        }

        return inserted;
    }

    public bool Update(TDocument document, bool logOperation = true)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        TInternalDocument internalDocument = DocumentTranslator.TranslateTo(document);
        // The stored timestamp is set to the current UTC time in Unix seconds, overwriting
        // whatever the translator produced.
        UpdateModifiedTime(internalDocument);

        bool result = Collection.Update(internalDocument);

        if (result)
        {
            OnRepositoryChanged(document, RepositoryAction.Update, logOperation);
        }

        return result;
    }

    public bool Upsert(TDocument document, bool logOperation = true)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        TInternalDocument internalDocument = DocumentTranslator.TranslateTo(document);

        // LiteDB's Upsert returns true when it inserted a new document and false when it replaced
        // an existing one. That is why true is reported as Insert and false as Update, and a false
        // return here still means the write happened.
        bool updatedValue = Collection.Upsert(internalDocument);

        if (updatedValue)
        {
            OnRepositoryChanged(document, RepositoryAction.Insert, logOperation);
        }
        else
        {
            OnRepositoryChanged(document, RepositoryAction.Update, logOperation);
        }

        return updatedValue;
    }

    public event EventHandler<RepositoryChangedEventArgs<TDocument>> RepositoryChanged;

    /// <summary>
    /// Deletes the documents of every user, not only the current one, when their Version is below
    /// latestVersion. For example, 3 removes versions 1 and 2. Returns the number of documents
    /// deleted.
    /// </summary>
    public int PurgeLegacyEntities(int latestVersion)
    {
        return Collection.DeleteMany(Query.LT(nameof(DocumentBase.Version), latestVersion));
    }

    /// <summary>
    /// The log write comes before the event. The event is raised even when logOperation is false.
    /// </summary>
    private void OnRepositoryChanged(TDocument document, RepositoryAction action, bool logOperation)
    {
        if (logOperation)
        {
            m_localDbLogger.InsertOperation(document.Id, action, DateTime.UtcNow, document.DocumentType);
        }

        RepositoryChanged?.Invoke(this, new RepositoryChangedEventArgs<TDocument>(document, action));
    }

    /// <summary>
    ///     Convert a Guid into a usable Guid for querying LiteDB.
    /// </summary>
    /// <param name="guidToCovert">
    ///     The Guid to convert to a usable Guid.
    /// </param>
    /// <returns>
    ///     The converted Guid.
    /// </returns>
    protected static string ConvertFrom(Guid guidToCovert)
    {
        return guidToCovert.ToString(s_idGuidFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     Convert a string into a Guid from LiteDB query results.
    /// </summary>
    /// <param name="guidToCovert">
    ///     The string to convert to a Guid.
    /// </param>
    /// <returns>
    ///     The converted Guid.
    /// </returns>
    protected static Guid ConvertToGuid(string guidToCovert)
    {
        return Guid.Parse(guidToCovert);
    }

    /// <summary>
    /// Stored as Unix seconds from UTC now, the same scale that GetSince queries against.
    /// </summary>
    private static void UpdateModifiedTime(TInternalDocument internalDocument)
    {
        internalDocument.ModifiedTime = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
    }
}
